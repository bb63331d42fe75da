/*
 * Collects a name, tenant ID and application ID for a new Entra external authentication method app
 * and hands a prepared OidcApplicationCreateModel to the parent. An EditForm binds to EamModel and
 * validates it with data annotations. On a valid submit, SubmitAsync copies the name into the
 * preset OidcRequest, serializes both IDs as JSON into its Properties, and invokes
 * OnSubmitCallback inside the Add button's SpinAsync. OidcRequest's fixed values, including a
 * generated client ID, are set once per component instance.
 */
using System;
using System.Linq.Expressions;
using System.Text.Json;
using System.Threading.Tasks;
using WELBELIX.Core.Helpers;
using WELBELIX.Core.Models.OIDC;
using WELBELIX.Web.Components;
using WELBELIX.Web.Modules.EntraEAM;
using WELBELIX.Web.Pages.Settings.Parameters.Oidc.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using Resource = WELBELIX.Web.Resources.Resource;

namespace WELBELIX.Web.Pages.Settings.Parameters.Oidc.Forms;

public class OidcEntraEamAppForm : ComponentBase
{
    [Inject] public ILogger<OidcEntraEamAppForm> Logger { get; set; }
    [Parameter] public EventCallback<OidcApplicationCreateModel> OnSubmitCallback { get; set; }
    [Parameter] public EventCallback ModalDialogCancel { get; set; }
    /// <summary>
    /// Filled by a component reference capture during render. SubmitAsync calls it, which works
    /// because a submit can only happen after the form has rendered.
    /// </summary>
    public Button Button { get; set; }
    public OidcEntraEamApplicationCreateModel EamModel { get; set; } = new ()
    {
        Name = "Microsoft Entra ID External Authentication Method"
    };
    /// <summary>
    /// ClientId is generated when the component is created, so repeated submits from the same form
    /// instance send the same client ID.
    /// </summary>
    public OidcApplicationCreateModel OidcRequest { get; set; } = new(){
        Kind = "entra_eam",
        ClientId = SecretGenerator.Generate(32),
        IsPublic = true,
        ImplicitFlow = true,
        RedirectUri = "https://login.microsoftonline.com/common/federation/externalauthprovider"
    };

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddAttribute(1, "Model", EamModel);
        builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
        // The lambda ignores the EditContext and returns RenderFormContent as the child fragment.
        builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => RenderFormContent));
        builder.CloseComponent();
    }

    private void RenderFormContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DataAnnotationsValidator>(4);
        builder.CloseComponent();

        // Each RenderField call uses sequence offsets 0 to 17 from its base, so the bases are
        // spaced 19 apart. 6 covers 6 to 23, 25 covers 25 to 42, and 44 covers 44 to 61, leaving
        // 63 onward for the footer.
        RenderField(builder, 6, () => EamModel.Name, EamModel.Name, value => EamModel.Name = value, Resource.Oidc_Name_Description);
        RenderField(builder, 25, () => EamModel.TenantId, EamModel.TenantId, value => EamModel.TenantId = value, Resource.Oidc_EntraTenantId_Description);
        RenderField(builder, 44, () => EamModel.ApplicationId, EamModel.ApplicationId, value => EamModel.ApplicationId = value, Resource.Oidc_EntraApplicationId_Description);

        builder.OpenElement(63, "div");
        builder.AddAttribute(64, "class", "form-footer");
        builder.OpenElement(65, "button");
        builder.AddAttribute(66, "type", "button");
        builder.AddAttribute(67, "class", "btn btn-secondary");
        // The button has type "button", so Cancel calls the parent's ModalDialogCancel without
        // submitting or validating the form.
        builder.AddAttribute(68, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ModalDialogCancel));
        builder.AddContent(69, Resource.Btn_Cancel);
        builder.CloseElement();
        builder.OpenComponent<Button>(71);
        builder.AddAttribute(72, "Text", Resource.Btn_Add);
        builder.AddAttribute(73, "type", "submit");
        builder.AddAttribute(74, "class", "btn btn-primary");
        builder.AddComponentReferenceCapture(75, value => Button = (Button)value);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders a label, text input, validation message and hint for one string property. The same
    /// field expression goes to Label, ValueExpression and ValidationMessage so all three resolve
    /// to the same EamModel property. setValue writes edits back into EamModel.
    /// </summary>
    private void RenderField(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, string value, Action<string> setValue, string description)
    {
        builder.OpenElement(sequence, "div");
        builder.AddAttribute(sequence + 1, "class", "mb-3");
        builder.OpenComponent<Label<string>>(sequence + 2);
        builder.AddAttribute(sequence + 3, "For", field);
        builder.CloseComponent();
        builder.OpenComponent<InputText>(sequence + 5);
        builder.AddAttribute(sequence + 6, "class", "form-control");
        builder.AddAttribute(sequence + 7, "Value", value);
        // A callback with this as receiver re-renders the form after each change, so the input
        // shows the updated EamModel value.
        builder.AddAttribute(sequence + 8, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.AddAttribute(sequence + 9, "ValueExpression", field);
        builder.CloseComponent();
        builder.OpenComponent<ValidationMessage<string>>(sequence + 11);
        builder.AddAttribute(sequence + 12, "For", field);
        builder.AddAttribute(sequence + 13, "class", "text-danger");
        builder.CloseComponent();
        builder.OpenElement(sequence + 15, "small");
        builder.AddAttribute(sequence + 16, "class", "text-muted");
        builder.AddContent(sequence + 17, description);
        builder.CloseElement();
        builder.CloseElement();
    }
    
    private async Task SubmitAsync()
    {
        await Button.SpinAsync(async () =>
        {
            try
            {
                OidcRequest.Name = EamModel.Name;
                // Written with default serializer options, so the JSON keys are the
                // EntraEamSettings property names. OidcApplicationDetailsForm reads them back
                // under the same names.
                OidcRequest.Properties = JsonSerializer.Serialize(new EntraEamSettings()
                {
                    TenantId = EamModel.TenantId,
                    ApplicationId = EamModel.ApplicationId
                });
                await OnSubmitCallback.InvokeAsync(OidcRequest);
            }
            catch (Exception ex)
            {
                // Exceptions from building the request or from the parent callback are logged and
                // not rethrown to the EditForm.
                Logger.LogError(ex, ex.Message);
            }
        });
    }
}
