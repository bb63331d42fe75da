/*
 * Starts the whole program through WebFactory to test startup: signing in as the administrator
 * made from the command-line flags, and that administrator being created only once across
 * restarts. It also checks that the initial migration creates every table the export reads, and
 * how CommandLineArgs turns flags into configuration values.
 */
using System.Net;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using WELBELIX.Core.Entities;
using WELBELIX.Infrastructure;
using WELBELIX.Web.Initialization;

namespace WELBELIX.Tests;

public class StartTests
{
    [Fact]
    public async Task SignIn_WrongPasswordIsRefused_TheFlagsPasswordReachesTheAdministratorsPage()
    {
        using var factory = new WebFactory();
        using var client = factory.NewClient();

        // An anonymous request is redirected to sign-in, with the original path carried in
        // ReturnUrl.
        var anonymous = await client.GetAsync("/migration");
        Assert.Equal(HttpStatusCode.Redirect, anonymous.StatusCode);
        Assert.Equal("/login?ReturnUrl=%2Fmigration", anonymous.Headers.Location!.PathAndQuery);

        var wrong = await WebFactory.SignInAsync(client, "Wrong123!", "?ReturnUrl=%2Fmigration");
        // A wrong password re-renders the form with status 200 and the error message, and the
        // client stays signed out.
        Assert.Equal(HttpStatusCode.OK, wrong.StatusCode);
        Assert.Contains("Invalid user name, email or password.", await wrong.Content.ReadAsStringAsync());
        Assert.Equal(HttpStatusCode.Redirect, (await client.GetAsync("/migration")).StatusCode);

        var right = await WebFactory.SignInAsync(client, WebFactory.Password, "?ReturnUrl=%2Fmigration");
        Assert.Equal(HttpStatusCode.Redirect, right.StatusCode);
        Assert.Equal("/migration", right.Headers.Location!.AbsolutePath);
        var page = await client.GetAsync("/migration");
        Assert.Equal(HttpStatusCode.OK, page.StatusCode);
        Assert.Contains("Migration to WELBELIX 4", await page.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task Administrator_IsMadeFromTheFlagsOnce_InTheAdministratorRole()
    {
        var connectionString = TestDatabase.NewConnectionString();
        // Two starts on the same file, where the second must find the administrator and not add
        // another. NewClient is what starts the host, and the client is then thrown away.
        for (var start = 0; start < 2; start++)
        {
            using var factory = new WebFactory { ConnectionString = connectionString };
            factory.NewClient().Dispose();
        }

        // A bare Identity stack over the same file reads the result back without going through the
        // program.
        var services = new ServiceCollection().AddLogging()
            .AddDbContext<ApplicationDbContext>(o => o.UseSqlite(connectionString));
        services.AddIdentityCore<Employee>().AddRoles<IdentityRole>().AddEntityFrameworkStores<ApplicationDbContext>();
        using var provider = services.BuildServiceProvider();
        var userManager = provider.GetRequiredService<UserManager<Employee>>();
        var user = Assert.Single(userManager.Users.ToList());
        Assert.Equal(WebFactory.Email, user.Email);
        Assert.Equal(new[] { "Administrator" }, await userManager.GetRolesAsync(user));
        Assert.True(await userManager.CheckPasswordAsync(user, WebFactory.Password));
    }

    [Fact]
    public void InitialMigration_CreatesTheTablesTheExportReads_WithTheAppSettingsRow()
    {
        using var provider = new ServiceCollection().AddTestDatabase().BuildServiceProvider();
        var db = provider.GetRequiredService<ApplicationDbContext>();

        // Each table must exist and be empty, except AppSettings, which starts with one seeded row
        // that the export test relies on.
        Assert.Empty(db.Employees);
        Assert.Empty(db.UserTokens);
        Assert.Empty(db.Roles);
        Assert.Empty(db.UserRoles);
        Assert.Empty(db.Positions);
        Assert.Empty(db.Departments);
        Assert.Empty(db.DomainSettings);
        Assert.Empty(db.EmployeeDomains);
        Assert.Empty(db.Fido2StoredCredentials);
        Assert.Empty(db.Set<OpenIddict.EntityFrameworkCore.Models.OpenIddictEntityFrameworkCoreApplication>());
        Assert.Empty(db.SamlRelyingParties);
        Assert.Empty(db.Workstations);
        Assert.Empty(db.WsFedRelyingParties);
        Assert.Empty(db.SoftwareVaults);
        Assert.Single(db.AppSettings);
    }

    [Fact]
    public void CommandLineArgs_AFlagGivesTheNextElement_AnAbsentOrLastFlagGivesNull()
    {
        var configuration = new ConfigurationBuilder();
        // --user_email is followed by another flag and still takes it as its value.
        // --user_password is last and gets no value, and the app token flag is absent.
        CommandLineArgs.AddInMemoryCollection(["--user_name", "admin", "--user_email", "--user_password"], configuration);
        var built = configuration.Build();

        Assert.Equal("admin", built[CommandLineArgs.UserName]);
        Assert.Equal("--user_password", built[CommandLineArgs.UserEmail]);
        Assert.Null(built[CommandLineArgs.UserPassword]);
        Assert.Null(built[CommandLineArgs.AppToken]);
    }
}
