/*
 * Shows a read-only panel of one OIDC application and picks its rows from Application.Kind.
 * OnInitialized must run first: for "entra_eam" it parses the JSON in Application.Properties into
 * EntraSettings, and the Entra rows read from it. BuildRenderTree writes each row by hand with
 * fixed sequence numbers. "web" apps get a client secret row whose regenerate button opens a modal
 * through OpenDialogRegenerateOidcApplicationSecret. A successful dialog result replaces
 * Application, and the component's next render reads the new model.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using WELBELIX.Core.Constants;
using WELBELIX.Core.Models.OIDC;
using WELBELIX.Web.Components;
using WELBELIX.Web.Modules.EntraEAM;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Logging;
using CoreResource = WELBELIX.Core.Resources.Resource;
using Resource = WELBELIX.Web.Resources.Resource;

namespace WELBELIX.Web.Pages.Settings.Parameters.Oidc.Forms;

public class OidcApplicationDetailsForm :  ComponentBase
{
    /// <summary>
    /// Used only by the regenerate handler, to record a failed dialog.
    /// </summary>
    [Inject] private ILogger<OidcApplicationDetailsForm> Logger { get; set; }
    [Inject] private IModalDialogService ModalDialog { get; set; }
    /// <summary>
    /// Required. OnInitialized and every branch of BuildRenderTree dereference it, so a null value
    /// throws during initialization or render.
    /// </summary>
    [Parameter] public OidcApplicationDetailsModel Application { get; set; }
    /// <summary>
    /// Built once per instance from the server URL plus the OpenID Connect discovery path. It is
    /// shown and copied only for "entra_eam" apps.
    /// </summary>
    public string DiscoveryEndpoint { get; set; } = AppConstants.Server.Url + "/.well-known/openid-configuration";
    /// <summary>
    /// An empty default that OnInitialized replaces only for "entra_eam" apps, which are the only
    /// ones that read it.
    /// </summary>
    public EntraEamSettings EntraSettings { get; set; } = new EntraEamSettings();
    
    protected override void OnInitialized()
    {
        // Runs once at initialization, so a later change to Application does not refresh
        // EntraSettings. Default serializer options match property names case-sensitively, so the
        // stored JSON keys must match EntraEamSettings exactly, as OidcEntraEamAppForm writes
        // them. A null Properties string makes JsonSerializer throw.
        if (Application.Kind == "entra_eam")
            EntraSettings = JsonSerializer.Deserialize<EntraEamSettings>(Application.Properties);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Name row. The sequence numbers are constants tied to source position so Blazor's diff
        // can match frames between renders. Each must stay unique and must not be computed at
        // runtime. The one-argument AddAttribute for "disabled" adds a boolean attribute set to
        // true.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "mb-3 d-flex align-items-center");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "flex-1");
        builder.AddContent(4, Resource.Label_Name);
        builder.CloseElement();
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "flex-2");
        builder.OpenElement(8, "input");
        builder.AddAttribute(9, "type", "text");
        builder.AddAttribute(10, "value", Application.Name);
        builder.AddAttribute(11, "class", "form-control");
        builder.AddAttribute(12, "disabled");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Client ID row, with a copy button that copies the same value shown in the input.
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "mb-3 d-flex align-items-center");
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "flex-1");
        builder.AddContent(18, CoreResource.Display_ClientId);
        builder.CloseElement();
        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "flex-2 d-flex");
        builder.OpenElement(22, "input");
        builder.AddAttribute(23, "type", "text");
        builder.AddAttribute(24, "value", Application.ClientId);
        builder.AddAttribute(25, "class", "form-control me-2");
        builder.AddAttribute(26, "disabled");
        builder.CloseElement();
        builder.OpenComponent<CopyToClipboard>(28);
        builder.AddAttribute(29, "ValueToCopy", Application.ClientId);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // Only "web" apps get a secret row. Other kinds skip sequences 30 to 56 entirely.
        if (Application.Kind == "web")
        {
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "mb-3 d-flex align-items-center");
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "flex-1");
            builder.AddContent(34, CoreResource.Display_ClientSecret);
            builder.CloseElement();
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "flex-2 d-flex");
            // A null ClientSecret means there is no secret to display. The row shows a masked
            // field of 32 asterisks, which is not the real secret, and offers regeneration instead
            // of copy.
            if (Application.ClientSecret == null)
            {
                builder.OpenElement(38, "input");
                builder.AddAttribute(39, "type", "password");
                builder.AddAttribute(40, "value", new string('*', 32));
                builder.AddAttribute(41, "class", "form-control me-2");
                builder.AddAttribute(42, "disabled");
                builder.CloseElement();
                builder.OpenComponent<Button>(44);
                builder.AddAttribute(45, "class", "btn btn-outline-danger");
                builder.AddAttribute(46, "Text", Resource.Btn_Regenerate);
                // An EventCallback with this as receiver re-renders the component after the
                // handler finishes, so a replaced Application is drawn without an explicit
                // StateHasChanged.
                builder.AddAttribute(47, "OnClick", EventCallback.Factory.Create(this, OpenDialogRegenerateOidcApplicationSecret));
                builder.AddAttribute(48, "NoSpin", true);
                builder.CloseComponent();
            }
            else
            {
                // Reached when the model carries a secret, for example after a regeneration that
                // returned one. The value is then shown in plain text with a copy button.
                builder.OpenElement(49, "input");
                builder.AddAttribute(50, "type", "text");
                builder.AddAttribute(51, "value", Application.ClientSecret);
                builder.AddAttribute(52, "class", "form-control me-2");
                builder.AddAttribute(53, "disabled");
                builder.CloseElement();
                builder.OpenComponent<CopyToClipboard>(55);
                builder.AddAttribute(56, "ValueToCopy", Application.ClientSecret);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        // Every kind except "entra_eam", including "web" and any unknown kind, shows grant types,
        // redirect URIs and PKCE.
        if (Application.Kind != "entra_eam")
        {
            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", "mb-3 d-flex align-items-center");
            builder.OpenElement(59, "div");
            builder.AddAttribute(60, "class", "flex-1");
            builder.AddContent(61, Resource.Oidc_Label_GrantTypes);
            builder.CloseElement();
            builder.OpenElement(63, "div");
            builder.AddAttribute(64, "class", "flex-2 d-flex flex-column");
            // The checkboxes are both disabled and read-only, so they only mirror the flow flags
            // and never write back to Application.
            builder.OpenComponent<Checkbox>(65);
            builder.AddAttribute(66, "Label", Resource.Oidc_Label_AuthorizationCode);
            builder.AddAttribute(67, "Value", Application.AuthorizationCodeFlow);
            builder.AddAttribute(68, "Disabled", true);
            builder.AddAttribute(69, "ReadOnly", true);
            builder.CloseComponent();
            builder.OpenComponent<Checkbox>(71);
            builder.AddAttribute(72, "Label", Resource.Oidc_Label_RefreshToken);
            builder.AddAttribute(73, "Value", Application.RefreshTokenFlow);
            builder.AddAttribute(74, "Disabled", true);
            builder.AddAttribute(75, "ReadOnly", true);
            builder.CloseComponent();
            builder.OpenComponent<Checkbox>(77);
            builder.AddAttribute(78, "Label", Resource.Oidc_Label_Implicit);
            builder.AddAttribute(79, "Value", Application.ImplicitFlow);
            builder.AddAttribute(80, "Disabled", true);
            builder.AddAttribute(81, "ReadOnly", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(83, "div");
            builder.AddAttribute(84, "class", "mb-3 d-flex align-items-center");
            builder.OpenElement(85, "div");
            builder.AddAttribute(86, "class", "flex-1");
            builder.AddContent(87, CoreResource.Display_RedirectUris);
            builder.CloseElement();
            builder.OpenElement(89, "div");
            builder.AddAttribute(90, "class", "flex-2");
            builder.OpenElement(91, "input");
            builder.AddAttribute(92, "type", "text");
            // Only the first redirect URI is shown. A null list or an empty list both give a null
            // value, which renders an empty input.
            builder.AddAttribute(93, "value", Application.RedirectUris?.FirstOrDefault());
            builder.AddAttribute(94, "class", "form-control");
            builder.AddAttribute(95, "disabled");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(97, "div");
            builder.AddAttribute(98, "class", "mb-3 d-flex align-items-center");
            builder.OpenElement(99, "div");
            builder.AddAttribute(100, "class", "flex-1");
            builder.AddContent(101, CoreResource.Display_PostLogoutRedirectUris);
            builder.CloseElement();
            builder.OpenElement(103, "div");
            builder.AddAttribute(104, "class", "flex-2");
            builder.OpenElement(105, "input");
            builder.AddAttribute(106, "type", "text");
            // Same first-only rule as the redirect URIs: a null or empty list shows an empty
            // input.
            builder.AddAttribute(107, "value", Application.PostLogoutRedirectUris?.FirstOrDefault());
            builder.AddAttribute(108, "class", "form-control");
            builder.AddAttribute(109, "disabled");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(111, "div");
            builder.AddAttribute(112, "class", "mb-3 d-flex align-items-center");
            builder.OpenElement(113, "div");
            builder.AddAttribute(114, "class", "flex-1");
            builder.AddContent(115, Resource.Oidc_RequirePKCE_Label);
            builder.CloseElement();
            builder.OpenElement(117, "div");
            builder.AddAttribute(118, "class", "flex-2");
            builder.OpenComponent<Checkbox>(119);
            builder.AddAttribute(120, "Label", Resource.Oidc_Label_RequirePKCE);
            builder.AddAttribute(121, "Value", Application.RequirePKCE);
            builder.AddAttribute(122, "Disabled", true);
            builder.AddAttribute(123, "ReadOnly", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        // These rows depend on EntraSettings having been filled by OnInitialized for this kind.
        if (Application.Kind == "entra_eam")
        {
            builder.OpenElement(124, "div");
            builder.AddAttribute(125, "class", "mb-3 d-flex align-items-center");
            builder.OpenElement(126, "div");
            builder.AddAttribute(127, "class", "flex-1");
            builder.AddContent(128, Resource.Oidc_Label_DiscoveryEndpoint);
            builder.CloseElement();
            builder.OpenElement(130, "div");
            builder.AddAttribute(131, "class", "flex-2 d-flex");
            builder.OpenElement(132, "input");
            builder.AddAttribute(133, "type", "text");
            builder.AddAttribute(134, "value", DiscoveryEndpoint);
            builder.AddAttribute(135, "class", "form-control me-2");
            builder.AddAttribute(136, "disabled");
            builder.CloseElement();
            builder.OpenComponent<CopyToClipboard>(138);
            builder.AddAttribute(139, "ValueToCopy", DiscoveryEndpoint);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(141, "div");
            builder.AddAttribute(142, "class", "mb-3 d-flex align-items-center");
            builder.OpenElement(143, "div");
            builder.AddAttribute(144, "class", "flex-1");
            // The label is two content frames, the literal "Entra " followed by the resource text,
            // so the trailing space is what separates them.
            builder.AddContent(145, "Entra ");
            builder.AddContent(146, CoreResource.Display_ApplicationId);
            builder.CloseElement();
            builder.OpenElement(148, "div");
            builder.AddAttribute(149, "class", "flex-2 d-flex");
            builder.OpenElement(150, "input");
            builder.AddAttribute(151, "type", "text");
            builder.AddAttribute(152, "value", EntraSettings.ApplicationId);
            builder.AddAttribute(153, "class", "form-control me-2");
            builder.AddAttribute(154, "disabled");
            builder.CloseElement();
            builder.OpenComponent<CopyToClipboard>(156);
            builder.AddAttribute(157, "ValueToCopy", EntraSettings.ApplicationId);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // The tenant is rendered as inline text after the resource label and a space, with no
            // input or copy button.
            builder.OpenElement(159, "div");
            builder.AddAttribute(160, "class", "mb-3");
            builder.AddContent(161, Resource.Oidc_Label_EntraApplicationConfigured);
            builder.AddContent(162, " ");
            builder.AddContent(163, EntraSettings.TenantId);
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Opens the regenerate dialog for this application and waits for it to close. On success it
    /// swaps in the returned model. Any exception from showing or awaiting the dialog is logged and
    /// leaves Application unchanged.
    /// </summary>
    private async Task OpenDialogRegenerateOidcApplicationSecret()
    {
        try
        {
            // The fragment passes Application.Id to the dialog component, so the dialog acts on
            // the application currently displayed.
            RenderFragment body = builder =>
            {
                builder.OpenComponent(0, typeof(RegenerateOidcApplicationSecret));
                builder.AddAttribute(1, nameof(RegenerateOidcApplicationSecret.ApplicationId), Application.Id);
                builder.CloseComponent();
            };
            var modal = await ModalDialog.ShowAsync(Resource.Parameters_RegenerateOidcApplicationSecret_Title, body, ModalDialogSize.Default, false);
            var result = await modal.Result;
            // The dialog must return an OidcApplicationDetailsModel as Entry, because the as cast
            // yields null for any other type and the next render dereferences Application. Since
            // Application is a parameter, a later parent re-render can overwrite this local
            // assignment.
            if(result.Succeeded) Application = result.Entry as OidcApplicationDetailsModel;
        }
        catch (Exception ex)
        {
            // Only the exception message is logged, not the exception object, so the stack trace
            // is not recorded.
            Logger.LogError(ex.Message);
        }
    }
}
