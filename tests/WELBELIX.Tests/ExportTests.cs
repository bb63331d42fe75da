/*
 * Tests the HESv4 migration export from end to end. One test seeds a migrated SQLite database with
 * rows of each kind the export covers, plus an OpenIddict application carrying Entra settings. It
 * then checks how each kind maps into MigrationData. The other test drives MigrationPage through
 * bUnit, down to the download, where the JSON goes to JavaScript as base64 and must read back as
 * MigrationData. Both tests get their services from ExportServices, which layers the data
 * protection service and HESv4MigrationService over the test database stack.
 */
using System.Text.Json;
using Bunit;
using Fido2NetLib.Objects;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using OpenIddict.Abstractions;
using WELBELIX.Core.Entities;
using WELBELIX.Core.Interfaces;
using WELBELIX.Infrastructure;
using WELBELIX.Web.Components;
using WELBELIX.Web.Modules.EntraEAM;
using WELBELIX.Web.Modules.HESv4Migration;
using WELBELIX.Web.Modules.HESv4Migration.Components;
using WELBELIX.Web.Modules.HESv4Migration.Models;

namespace WELBELIX.Tests;

public class ExportTests
{
    /// <summary>
    /// Each call builds a fresh store: AddTestDatabase creates and migrates a new SQLite file per
    /// service collection, so no two tests share rows.
    /// </summary>
    private static IServiceCollection ExportServices(IServiceCollection services) => services.AddTestDatabase()
        .AddScoped<IDataProtectionService, DataProtectionService>()
        .AddScoped<HESv4MigrationService>();

    [Fact]
    public async Task GetMigrationJson_MapsEveryStoredKind_WithTheEmailSettingsInClear()
    {
        using var provider = ExportServices(new ServiceCollection()).BuildServiceProvider();
        var db = provider.GetRequiredService<ApplicationDbContext>();
        // Alice has the only custom attribute, which the export is expected to turn into a single
        // UserAttributes row of user id, key and value.
        var alice = new Employee { UserName = "alice", Email = "alice@example.com", Attributes = new() { ["office"] = "12" } };
        var bob = new Employee { UserName = "bob", TotpDigits = 6 };
        var role = new IdentityRole("Administrator");
        db.AddRange(alice, bob, role);
        // The role, token and join rows use bob.Id, alice.Id and role.Id before SaveChangesAsync,
        // so those Ids must already be set when the objects are constructed.
        db.UserRoles.Add(new IdentityUserRole<string> { UserId = bob.Id, RoleId = role.Id });
        db.UserTokens.Add(new IdentityUserToken<string> { UserId = alice.Id, LoginProvider = "totp", Name = "seed", Value = "v" });
        db.Positions.Add(new Position { Name = "Engineer" });
        db.Departments.Add(new Department { Name = "IT" });
        // Credentials are stored as a JSON string; the TenantId assertion below expects the export
        // to parse it into EntraIdCredentials for this row.
        db.DomainSettings.Add(new DomainSettings { Type = 1, Name = "contoso", Credentials = """{"TenantId":"t1","ApplicationId":"a1"}""" });
        db.Fido2StoredCredentials.Add(new Fido2StoredCredential { UserId = [1], PublicKey = [4, 5, 6], Descriptor = new PublicKeyCredentialDescriptor([7, 8, 9]) });
        // Six relying parties are seeded, but the assertions expect three SAML apps keyed by Id as
        // uid, mid and nick. ToDictionary would throw on a repeated Id, so it also checks that the
        // Ids are distinct.
        db.SamlRelyingParties.AddRange(
            new SamlRelyingParty { Name = "Files" },
            new SamlRelyingParty { Name = "Portal", AssertionAttributes = new() { ["uid"] = "ExternalId" } },
            new SamlRelyingParty { Name = "Wiki", AssertionAttributes = new() { ["uid"] = "email" } },
            new SamlRelyingParty { Name = "Mail", AssertionAttributes = new() { ["mid"] = "ExternalId" } },
            new SamlRelyingParty { Name = "Chat", AssertionAttributes = new() { ["mid"] = "name" } },
            new SamlRelyingParty { Name = "Blog", AssertionAttributes = new() { ["nick"] = "name" } });
        db.Workstations.Add(new Workstation { Name = "PC-1" });
        db.WsFedRelyingParties.Add(new WsFedRelyingParty { Name = "Share", Realm = "urn:share" });
        db.SoftwareVaults.Add(new SoftwareVault { Model = "Phone", OwnerId = alice.Id });
        // The email settings are stored protected under the purpose nameof(AppSettings); the
        // SettingsJson assertion expects the export to hand them back in clear text.
        var protector = provider.GetRequiredService<IDataProtectionProvider>().CreateProtector(nameof(AppSettings));
        // Single works because the initial migration seeds exactly one AppSettings row, as
        // StartTests checks.
        db.AppSettings.Single().EmailSettingsJson = protector.Protect("""{"Host":"smtp.example.com"}""");
        await db.SaveChangesAsync();

        var manager = provider.GetRequiredService<IOpenIddictApplicationManager>();
        var application = await manager.CreateAsync(new OpenIddictApplicationDescriptor
        {
            ClientId = "client", DisplayName = "Client", ClientType = OpenIddictConstants.ClientTypes.Public,
            Permissions = { "scp:email", "scp:profile", OpenIddictConstants.Permissions.GrantTypes.Implicit }
        });
        // The settings stored here come back in the exported OidcApps properties under
        // entra_eam_settings, as JSON that is deserialized below.
        await manager.SetEntraSettingsAsync(application, new EntraEamSettings { TenantId = "t1", ApplicationId = "a1" });

        var data = await provider.GetRequiredService<HESv4MigrationService>().GetMigrationJsonAsync();

        // Users are compared in order, which makes data.Users[1] bob, with his six TOTP digits.
        Assert.Equal(["alice", "bob"], data.Users.Select(u => u.UserName));
        Assert.Equal(6, data.Users[1].TotpDigits);
        var attribute = Assert.Single(data.UserAttributes);
        Assert.Equal((alice.Id, "office", "12"), (attribute.UserId, attribute.Key, attribute.Value));
        Assert.Equal("seed", Assert.Single(data.UserTokens).Name);
        Assert.Equal((bob.Id, role.Id), (Assert.Single(data.UserRoles).UserId, data.UserRoles[0].RoleId));
        Assert.Equal("Administrator", Assert.Single(data.Roles).Name);
        Assert.Equal("Engineer", Assert.Single(data.Positions).Name);
        Assert.Equal("IT", Assert.Single(data.Departments).Name);
        Assert.Equal("t1", Assert.Single(data.DomainSettings).EntraIdCredentials!.TenantId);
        Assert.Equal(new byte[] { 4, 5, 6 }, Assert.Single(data.Fido2Credentials).PublicKey);
        var saml = data.SamlApps.ToDictionary(s => s.Id!);
        Assert.Equal(3, saml.Count);
        Assert.Equal(("Portal", "uid"), (saml["uid"].Name, saml["uid"].AssertionAttributes["ExternalId"]));
        Assert.Equal(("Mail", "mid"), (saml["mid"].Name, saml["mid"].AssertionAttributes["ExternalId"]));
        // The nick attribute maps to name rather than ExternalId, and its entry is expected to
        // have no Name and no assertion attributes.
        Assert.Null(saml["nick"].Name);
        Assert.Empty(saml["nick"].AssertionAttributes);
        Assert.Equal("PC-1", Assert.Single(data.Workstations).Name);
        Assert.Equal("urn:share", Assert.Single(data.WsFedApps).Realm);
        Assert.Equal(alice.Id, Assert.Single(data.SoftwareVaults).UserId);
        Assert.Equal("""{"Host":"smtp.example.com"}""", data.EmailSettings.SettingsJson);

        var oidc = Assert.Single(data.OidcApps);
        // Only the scp: permissions become scopes, with the prefix dropped; the implicit
        // grant-type permission is not among them.
        Assert.Equal(["email", "profile"], oidc.AllowedScopes);
        var settings = JsonSerializer.Deserialize<EntraEamSettings>(oidc.Properties["entra_eam_settings"])!;
        Assert.Equal(("t1", "a1"), (settings.TenantId, settings.ApplicationId));
    }

    [Fact]
    public void MigrationPage_DownloadIsDisabledWithoutUsers_MakeFileShowsTheCountsAndSavesTheFile()
    {
        using var context = new BunitContext();
        ExportServices(context.Services).AddScoped<BreadcrumbsService>().AddScoped<ToastService>();
        // In Loose mode, JS calls the page makes without setup return default values instead of
        // failing, and they are still recorded for VerifyInvoke.
        context.JSInterop.Mode = JSRuntimeMode.Loose;
        var page = context.Render<MigrationPage>();

        // Before any file is made, download is disabled, and Make File on an empty database still
        // reports zero users.
        Assert.True(page.Find("button:contains('Download File')").HasAttribute("disabled"));
        page.Find("button:contains('Make File')").Click();
        Assert.Contains("Users: 0", page.Find(".card-body").TextContent);

        // The user is added through a separate scope that uses the same SQLite file as the page,
        // and its DbContext is disposed before the page reads.
        using (var scope = context.Services.CreateScope())
        {
            var db = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
            db.Add(new Employee { UserName = "alice" });
            db.SaveChanges();
        }
        page.Find("button:contains('Make File')").Click();
        // WaitForAssertion retries until the page has re-rendered after the asynchronous rebuild.
        page.WaitForAssertion(() => Assert.Contains("Users: 1", page.Find(".card-body").TextContent));
        Assert.Contains("Email Settings: Yes", page.Find(".card-body").TextContent);

        page.Find("button:contains('Download File')").Click();
        // saveAsFile gets the file name and then the content as base64, which is decoded as UTF-8
        // and must deserialize back into MigrationData.
        var save = context.JSInterop.VerifyInvoke("saveAsFile");
        Assert.Equal("welbelix3_to_welbelix4_migration.json", save.Arguments[0]);
        var json = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String((string)save.Arguments[1]!));
        Assert.Equal("alice", JsonSerializer.Deserialize<MigrationData>(json)!.Users[0].UserName);
    }
}
