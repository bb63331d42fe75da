/*
 * Tests the OIDC application dialogs in bUnit against an OpenIddict store on a migrated SQLite
 * file. Each dialog is rendered inside a cascading ModalDialogInstance, then filled in and
 * submitted. The test awaits that instance's Result and reads the stored application back through
 * a manager from a fresh scope. It therefore sees what was saved, not the entities the dialog's
 * scope is tracking. The tests cover creating each kind, validation that blocks saving, editing
 * flows and PKCE, and regenerating a secret.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using OpenIddict.Abstractions;
using WELBELIX.Core.Models.OIDC;
using WELBELIX.Web.Components;
using WELBELIX.Web.Extensions;
using WELBELIX.Web.Modules.EntraEAM;
using WELBELIX.Web.Pages.Settings.Parameters.Oidc;
using static OpenIddict.Abstractions.OpenIddictConstants;

namespace WELBELIX.Tests;

public class OidcTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test and calls Dispose afterwards, so every test gets
    /// its own bUnit context and database.
    /// </summary>
    private readonly BunitContext _context = new();
    private readonly ModalDialogInstance _dialog;

    public OidcTests()
    {
        _context.Services.AddTestDatabase().AddScoped<ToastService>().AddScoped<IModalDialogService, ModalDialogService>();
        _context.JSInterop.Mode = JSRuntimeMode.Loose;
        // The components under test complete this instance, and each test awaits its Result to
        // know the submit has finished.
        _dialog = new ModalDialogInstance(new ModalDialogService(), "dialog", _ => { }, ModalDialogSize.Default, true);
    }

    public void Dispose() => _context.Dispose();

    /// <summary>A dialog body, as ModalHost renders it.</summary>
    private IRenderedComponent<CascadingValue<ModalDialogInstance>> RenderDialog<T>(Action<ComponentParameterCollectionBuilder<T>>? parameters = null) where T : IComponent
        => _context.Render<CascadingValue<ModalDialogInstance>>(p => p.Add(c => c.Value, _dialog).AddChildContent(parameters ?? (_ => { })));

    /// <summary>A manager of a scope of its own, which reads what the dialog's scope saved.</summary>
    private IOpenIddictApplicationManager NewManager() => _context.Services.CreateScope().ServiceProvider.GetRequiredService<IOpenIddictApplicationManager>();

    /// <summary>
    /// Asserts that exactly one application is stored and returns it with the manager that loaded
    /// it, since the manager's getters take that application object.
    /// </summary>
    private async Task<(IOpenIddictApplicationManager Manager, object Application)> SingleApplicationAsync()
    {
        var manager = NewManager();
        return (manager, Assert.Single(await manager.ListAsync().ToListAsync()));
    }

    /// <summary>
    /// For native and spa, the second text input is the redirect URI. For entra_eam it is the
    /// tenant id, and a third input takes the application id. The last value says whether PKCE must
    /// be required.
    /// </summary>
    [Theory]
    [InlineData("native", "com.example.app:/cb", new[] { "gt:authorization_code", "rst:code" }, true)]
    [InlineData("spa", "https://spa.example.com/cb", new[] { "gt:authorization_code", "rst:code" }, true)]
    [InlineData("entra_eam", "t-1", new[] { "gt:implicit", "rst:id_token", "rst:id_token token", "rst:token" }, false)]
    public async Task AddDialog_CreatesTheChosenKind_WithItsFlowsRequirementsAndSettings(string kind, string secondField, string[] permissions, bool pkce)
    {
        var body = RenderDialog<AddOidcApplication>();
        body.Find("select").Change(kind);
        body.FindAll("input.form-control")[1].Change(secondField);
        if (kind == "entra_eam")
            body.FindAll("input.form-control")[2].Change("app-1");
        body.Find("form").Submit();

        Assert.True((await _dialog.Result.WaitAsync(TimeSpan.FromSeconds(10))).Succeeded);
        var (manager, application) = await SingleApplicationAsync();
        // Both sides are sorted, so only the set of permissions counts, not the order in which
        // they are stored.
        Assert.Equal(permissions.Order(), (await manager.GetPermissionsAsync(application)).Order());
        Assert.Equal(pkce, await manager.HasRequirementAsync(application, Requirements.Features.ProofKeyForCodeExchange));
        Assert.True(await manager.HasClientTypeAsync(application, ClientTypes.Public));
        // Every kind is stored as a public client, and only native also gets the native
        // application type.
        Assert.Equal(kind == "native", await manager.HasApplicationTypeAsync(application, ApplicationTypes.Native));
        Assert.Equal(kind, (await manager.GetDetailsModelAsync(application)).Kind);
        if (kind == "entra_eam")
            Assert.Equal("t-1", (await manager.GetEntraSettingsAsync(application)).TenantId);
        else
            Assert.Equal(secondField, (await manager.GetRedirectUrisAsync(application)).Single());
    }

    [Fact]
    public async Task AddDialog_RefusesAnEmptyName_AndASpaWithNeitherFlow()
    {
        var body = RenderDialog<AddOidcApplication>();
        // An empty name brings up the data-annotation message. Then a SPA with its first flow
        // checkbox cleared fails the grant-type rule.
        body.FindAll("input.form-control")[0].Change("");
        body.Find("form").Submit();
        Assert.Contains("The Name field is required.", body.Markup);

        body.Find("select").Change("spa");
        body.FindAll("input[type=checkbox]")[0].Change(false);
        body.Find("form").Submit();
        Assert.Contains(Web.Resources.Resource.Oidc_Error_GrantTypesIsRequired, body.Markup);

        // The pause gives any stray asynchronous save time to finish before checking that the
        // dialog stayed open and nothing was stored.
        await Task.Delay(200);
        Assert.False(_dialog.Result.IsCompleted);
        Assert.Empty(await NewManager().ListAsync().ToListAsync());
    }

    [Fact]
    public async Task EditOidcClient_TurnsFlowsAndPkceOnAndOff_InTheStoredApplication()
    {
        await NewManager().CreateAsync(new OpenIddictApplicationDescriptor
        {
            ClientId = "spa", DisplayName = "SPA", ClientType = ClientTypes.Public,
            Permissions = { Permissions.GrantTypes.AuthorizationCode, Permissions.ResponseTypes.Code, "scp:email" },
            Requirements = { Requirements.Features.ProofKeyForCodeExchange }
        });
        var (manager, application) = await SingleApplicationAsync();
        var details = await manager.GetDetailsModelAsync(application);

        var body = RenderDialog<EditOidcClient>(p => p.Add(c => c.Application, details));
        // After these toggles, the expected state below has the code flow and PKCE removed, the
        // implicit flow added, and the existing scp:email permission kept.
        body.FindAll("input[type=checkbox]")[0].Change(false);
        body.FindAll("input[type=checkbox]")[2].Change(true);
        body.FindAll("input[type=checkbox]")[3].Change(false);
        body.Find("input.form-control").Change("Renamed");
        body.Find("form").Submit();
        Assert.True((await _dialog.Result.WaitAsync(TimeSpan.FromSeconds(10))).Succeeded);

        (manager, application) = await SingleApplicationAsync();
        Assert.Equal(new[] { "gt:implicit", "rst:id_token", "rst:id_token token", "rst:token", "scp:email" },
            (await manager.GetPermissionsAsync(application)).Order());
        Assert.False(await manager.HasRequirementAsync(application, Requirements.Features.ProofKeyForCodeExchange));
        Assert.Equal("Renamed", await manager.GetDisplayNameAsync(application));
    }

    [Fact]
    public async Task RegenerateSecret_TheOldSecretFails_TheNewOnePasses()
    {
        var setup = NewManager();
        // A confidential client with a known secret, so the old secret can be shown to fail after
        // regeneration.
        var id = await setup.GetIdAsync(await setup.CreateAsync(new OpenIddictApplicationDescriptor { ClientId = "web", ClientSecret = "old-secret", ClientType = ClientTypes.Confidential }));

        var body = RenderDialog<RegenerateOidcApplicationSecret>(p => p.Add(c => c.ApplicationId, id));
        body.Find("button.btn-danger").Click();
        var result = await _dialog.Result.WaitAsync(TimeSpan.FromSeconds(10));

        // The plain new secret is read from the dialog result; the stored application is only
        // checked through ValidateClientSecretAsync.
        var secret = ((OidcApplicationDetailsModel)result.Entry!).ClientSecret!;
        var (manager, application) = await SingleApplicationAsync();
        Assert.Equal(32, secret.Length);
        Assert.False(await manager.ValidateClientSecretAsync(application, "old-secret"));
        Assert.True(await manager.ValidateClientSecretAsync(application, secret));
    }
}
