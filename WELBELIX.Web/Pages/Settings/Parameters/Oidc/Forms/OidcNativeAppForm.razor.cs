/*
 * Backs a form for creating a native OIDC application: it starts from a prefilled public,
 * PKCE-protected model and hands it to the parent's submit callback while the button spins.
 */
using WELBELIX.Core.Models.OIDC;
using WELBELIX.Core.Helpers;
using Microsoft.AspNetCore.Components;
using WELBELIX.Web.Components;
using Microsoft.AspNetCore.Components.Web;

namespace WELBELIX.Web.Pages.Settings.Parameters.Oidc.Forms;

public partial class OidcNativeAppForm : ComponentBase
{
    [Parameter] public String FormId { get; set; } = null!;
    [Parameter] public EventCallback<OidcApplicationCreateModel> OnSubmitCallback { get; set; }
    [Parameter] public EventCallback ModalDialogCancel { get; set; }

    public Button? Button { get; set; }

    private async Task SubmitAsync()
    {
        // Button must be assigned before a submit happens, or this throws.
        await Button!.SpinAsync(async () => { await OnSubmitCallback.InvokeAsync(Model); });
    }

    /// <summary>
    /// The initializer runs once per component instance, so each new form gets a freshly generated
    /// ClientId.
    /// </summary>
    public OidcApplicationCreateModel Model { get; set; } = new()
    {
        Kind = "native",
        Name = "My Native App",
        ClientId = SecretGenerator.Generate(32),
        AuthorizationCodeFlow = true,
        IsPublic = true,
        IsNative = true,
        RequirePKCE = true
    };
}
