/*
 * Runs the whole program through WebFactory to test its request guards. With the network filter
 * on, a request outside the allowlist is redirected to /access-denied unless it is marked local.
 * The Swagger UI answers anonymous callers with a plain 401.
 */
using System.Net;

namespace WELBELIX.Tests;

public class GuardTests
{
    [Fact]
    public async Task NetworkFilterOn_RedirectsPathsOutsideItsAllowlist_UnlessTheRequestIsLocal()
    {
        using var factory = new WebFactory { NetworkFilter = true };
        using var client = factory.NewClient();

        var denied = await client.GetAsync("/migration");
        Assert.Equal(HttpStatusCode.Redirect, denied.StatusCode);
        Assert.Equal("/access-denied", denied.Headers.Location!.OriginalString);

        // The X-Local-Network header marks the request as local, so it passes the filter and gets
        // the normal sign-in redirect instead.
        var local = new HttpRequestMessage(HttpMethod.Get, "/migration") { Headers = { { "X-Local-Network", "true" } } };
        Assert.Equal("/login", (await client.SendAsync(local)).Headers.Location!.AbsolutePath);

        // The sign-in page, static files and the denial page itself stay reachable while the
        // filter is on.
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/login")).StatusCode);
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/css/site.css")).StatusCode);
        Assert.Contains("Access denied", await client.GetStringAsync("/access-denied"));
    }

    [Fact]
    public async Task NetworkFilterOff_NothingIsFiltered()
    {
        using var factory = new WebFactory();
        using var client = factory.NewClient();

        Assert.Equal("/login", (await client.GetAsync("/migration")).Headers.Location!.AbsolutePath);
    }

    [Fact]
    public async Task Swagger_IsABare401Anonymous_AndServedToTheSignedInAdministrator()
    {
        using var factory = new WebFactory();
        using var client = factory.NewClient();

        var anonymous = await client.GetAsync("/swagger/index.html");
        Assert.Equal(HttpStatusCode.Unauthorized, anonymous.StatusCode);
        // No Location header is sent: Swagger does not send a redirect to the login page, unlike
        // /migration.
        Assert.Null(anonymous.Headers.Location);

        await WebFactory.SignInAsync(client, WebFactory.Password);
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/swagger/index.html")).StatusCode);
    }
}
