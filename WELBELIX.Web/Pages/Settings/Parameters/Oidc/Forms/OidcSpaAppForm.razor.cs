/*
 * Builds, by hand in a render tree, a Blazor form for registering an OIDC client of kind "spa". An
 * EditForm bound to Model uses data-annotation validation over text fields for the name and
 * redirect URIs, plus checkboxes for grant types and PKCE. The grant-type rule is checked in code:
 * unless authorization code or implicit is ticked, an error line is rendered and submission stops.
 * On a valid submit, SubmitAsync runs inside the captured Button's SpinAsync and passes Model to
 * OnSubmitCallback.
 */
using System.Linq.Expressions;
using WELBELIX.Core.Models.OIDC;
using WELBELIX.Web.Components;
using WELBELIX.Web.Resources;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace WELBELIX.Web.Pages.Settings.Parameters.Oidc.Forms;

public class OidcSpaAppForm : ComponentBase
{
    [Parameter]
    public EventCallback<OidcApplicationCreateModel> OnSubmitCallback { get; set; }

    [Parameter]
    public EventCallback ModalDialogCancel { get; set; }

    /// <summary>
    /// Assigned by the reference capture in RenderFormBody, so it is only set after the first
    /// render; SubmitAsync depends on it.
    /// </summary>
    public Button Button { get; set; } = default!;

    /// <summary>
    /// Starts as a public client with authorization code and PKCE on. A new ClientId is generated
    /// each time a component instance is created.
    /// </summary>
    public OidcApplicationCreateModel Model { get; set; } = new()
    {
        Kind = "spa",
        Name = "My SPA",
        ClientId = Core.Helpers.SecretGenerator.Generate(32),
        IsPublic = true,
        AuthorizationCodeFlow = true,
        RequirePKCE = true
    };

    /// <summary>
    /// Refresh token alone does not count. For example, with AuthorizationCodeFlow false and
    /// ImplicitFlow false this is true, the error text renders, and SubmitAsync returns without
    /// calling back. With the defaults above it is false, so the error is hidden at first.
    /// </summary>
    public bool GrantTypesIsRequired => !Model.AuthorizationCodeFlow && !Model.ImplicitFlow;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddAttribute(1, "Model", Model);
        builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
        // The EditContext argument is ignored. The method group is returned as the child fragment,
        // so the form renders RenderFormBody directly.
        builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => RenderFormBody));
        builder.CloseComponent();
    }

    private void RenderFormBody(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DataAnnotationsValidator>(0);
        builder.CloseComponent();

        // Each region gives a helper call its own sequence-number scope. The helpers can then
        // number from 0 without clashing with the numbers used here.
        builder.OpenRegion(1);
        RenderTextField(builder, "mb-3", () => Model.Name, Model.Name, value => Model.Name = value, Resource.Oidc_Name_Description);
        builder.CloseRegion();

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "mb-4");
        builder.OpenComponent<Label<string>>(4);
        builder.AddAttribute(5, "Title", Resource.Oidc_Label_GrantTypes);
        builder.CloseComponent();

        builder.OpenRegion(6);
        RenderCheckbox(builder, Resource.Oidc_Label_AuthorizationCode, () => Model.AuthorizationCodeFlow, Model.AuthorizationCodeFlow, value => Model.AuthorizationCodeFlow = value);
        builder.CloseRegion();

        builder.OpenRegion(7);
        // Disabled whenever authorization code is off. Passing a non-null value here also sends
        // UncheckWhenDisabled, which the other checkboxes never receive.
        RenderCheckbox(builder, Resource.Oidc_Label_RefreshToken, () => Model.RefreshTokenFlow, Model.RefreshTokenFlow, value => Model.RefreshTokenFlow = value, !Model.AuthorizationCodeFlow);
        builder.CloseRegion();

        builder.OpenRegion(8);
        RenderCheckbox(builder, Resource.Oidc_Label_Implicit, () => Model.ImplicitFlow, Model.ImplicitFlow, value => Model.ImplicitFlow = value);
        builder.CloseRegion();

        // Evaluated on every render, not only on submit, so the message appears as soon as both
        // flows are unticked.
        if (GrantTypesIsRequired)
        {
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "text-danger");
            builder.AddContent(11, Resource.Oidc_Error_GrantTypesIsRequired);
            builder.CloseElement();
        }

        builder.OpenElement(12, "small");
        builder.AddAttribute(13, "class", "text-muted");
        builder.AddContent(14, Resource.Oidc_GrantTypes_Description);
        builder.CloseElement();
        // Closes the grant-types container div opened with the "mb-4" class.
        builder.CloseElement();

        builder.OpenRegion(15);
        RenderTextField(builder, "mb-4", () => Model.RedirectUri, Model.RedirectUri, value => Model.RedirectUri = value, Resource.Oidc_RedirectUri_Description);
        builder.CloseRegion();

        builder.OpenRegion(16);
        RenderTextField(builder, "mb-4", () => Model.PostLogoutRedirectUri, Model.PostLogoutRedirectUri, value => Model.PostLogoutRedirectUri = value, Resource.Oidc_PostLogoutRedirectUri_Description);
        builder.CloseRegion();

        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "mb-3");
        builder.OpenRegion(19);
        RenderCheckbox(builder, Resource.Oidc_RequirePKCE_Label, () => Model.RequirePKCE, Model.RequirePKCE, value => Model.RequirePKCE = value);
        builder.CloseRegion();
        builder.OpenElement(20, "small");
        builder.AddAttribute(21, "class", "text-muted mb-0");
        builder.AddContent(22, Resource.Oidc_RequirePKCE_Description);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "form-footer");
        builder.OpenElement(25, "button");
        builder.AddAttribute(26, "type", "button");
        builder.AddAttribute(27, "class", "btn btn-secondary");
        // The type "button" keeps Cancel from submitting the EditForm; the click only forwards to
        // ModalDialogCancel.
        builder.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ModalDialogCancel));
        builder.AddContent(29, Resource.Btn_Cancel);
        builder.CloseElement();
        builder.OpenComponent<Button>(30);
        builder.AddAttribute(31, "Text", Resource.Btn_Add);
        builder.AddAttribute(32, "type", "submit");
        builder.AddAttribute(33, "class", "btn btn-primary");
        builder.AddComponentReferenceCapture(34, component => Button = (Button)component);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// The same field expression feeds the label, ValueExpression and the ValidationMessage, so all
    /// three refer to one model property. The value and setValue pair forms the two-way binding.
    /// Sequence numbers restart at 0, which relies on the caller wrapping the call in a region.
    /// </summary>
    private void RenderTextField(RenderTreeBuilder builder, string containerClass, Expression<Func<string>> field, string value, Action<string> setValue, string description)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", containerClass);

        builder.OpenComponent<Label<string>>(2);
        builder.AddAttribute(3, "For", field);
        builder.CloseComponent();

        builder.OpenComponent<InputText>(4);
        builder.AddAttribute(5, "class", "form-control");
        builder.AddAttribute(6, "Value", value);
        builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.AddAttribute(8, "ValueExpression", field);
        builder.CloseComponent();

        builder.OpenComponent<ValidationMessage<string>>(9);
        builder.AddAttribute(10, "For", field);
        builder.AddAttribute(11, "class", "text-danger");
        builder.CloseComponent();

        builder.OpenElement(12, "small");
        builder.AddAttribute(13, "class", "text-muted");
        builder.AddContent(14, description);
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// When disabled is null, neither Disabled nor UncheckWhenDisabled is emitted, so the Checkbox
    /// component keeps its own defaults for both.
    /// </summary>
    private void RenderCheckbox(RenderTreeBuilder builder, string label, Expression<Func<bool>> field, bool value, Action<bool> setValue, bool? disabled = null)
    {
        builder.OpenComponent<Checkbox>(0);
        builder.AddAttribute(1, "Label", label);
        if (disabled.HasValue)
        {
            builder.AddAttribute(2, "Disabled", disabled.Value);
            builder.AddAttribute(3, "UncheckWhenDisabled", true);
        }
        builder.AddAttribute(4, "Value", value);
        builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
        builder.AddAttribute(6, "ValueExpression", field);
        builder.CloseComponent();
    }

    /// <summary>
    /// Called by EditForm only after annotation validation passes. The grant-type rule is not an
    /// annotation, so it is checked again here inside SpinAsync, before the model is handed on.
    /// </summary>
    private async Task SubmitAsync()
    {
        await Button.SpinAsync(async () =>
        {
            if (GrantTypesIsRequired) return;
            await OnSubmitCallback.InvokeAsync(Model);
        });
    }
}
