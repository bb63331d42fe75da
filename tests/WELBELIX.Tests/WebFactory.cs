using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using WELBELIX.Web.Initialization;

namespace WELBELIX.Tests;

/// <summary>The program as it starts, on a SQLite file of its own, with the administrator's flags.</summary>
public class WebFactory : WebApplicationFactory<Program>
{
    public const string UserName = "admin", Email = "admin@example.com", Password = "Admin123!";

    public string ConnectionString { get; init; } = TestDatabase.NewConnectionString();
    public bool NetworkFilter { get; init; }

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.UseSetting("Database:Provider", "Sqlite");
        builder.UseSetting("ConnectionStrings:DefaultConnection", ConnectionString);
        builder.UseSetting("ServerSettings:NetworkFilter", NetworkFilter.ToString());
        // The flags as CommandLineArgs stores them; set last, over its values for the absent flags.
        builder.ConfigureAppConfiguration(config => config.AddInMemoryCollection(new Dictionary<string, string?>
        {
            [CommandLineArgs.UserName] = UserName,
            [CommandLineArgs.UserEmail] = Email,
            [CommandLineArgs.UserPassword] = Password
        }));
    }

    public HttpClient NewClient() => CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });

    /// <summary>Posts the sign-in form as a browser does, with its antiforgery token.</summary>
    public static async Task<HttpResponseMessage> SignInAsync(HttpClient client, string password, string returnUrl = "")
    {
        var page = await client.GetStringAsync("/login");
        var token = Regex.Match(page, "name=\"__RequestVerificationToken\" value=\"([^\"]+)\"").Groups[1].Value;
        return await client.PostAsync("/login" + returnUrl, new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["_handler"] = "login",
            ["__RequestVerificationToken"] = token,
            ["Input.UserNameOrEmail"] = Email,
            ["Input.Password"] = password
        }));
    }
}
