/*
 * Tests EntraEamValidation against a local Entra stub that each test starts on a free port, with
 * tokens signed through the stub's sign endpoint. One test checks that a token of the right
 * tenant, audience and user passes, with the username compared regardless of case. The theory
 * checks that each of a wrong audience, an expired token, an unknown signing key, another tid and
 * another user makes validation throw.
 */
using System.Net.Http.Json;
using System.Security.Claims;
using System.Security.Cryptography;
using Microsoft.AspNetCore.Builder;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using Stubs;
using WELBELIX.Core.Exceptions;
using WELBELIX.Web.Modules.EntraEAM;

// The program sets EntraEamValidation.Authority when it starts, so no test runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WELBELIX.Tests;

public class EntraEamValidationTests : IAsyncLifetime
{
    private const string Tenant = "tenant-1", Application = "app-1", Email = "user@example.com";
    private WebApplication _entra = null!;
    private HttpClient _client = null!;

    public async Task InitializeAsync()
    {
        // Port 0 lets the system pick a free port; Urls reports the port actually bound, which is
        // why it is read only after StartAsync.
        _entra = EntraIdStub.Create(["--urls", "http://127.0.0.1:0"]);
        await _entra.StartAsync();
        _client = new HttpClient { BaseAddress = new Uri(_entra.Urls.First()) };
        // Pointing the static Authority at the stub makes validation read tenant-1's metadata and
        // keys from it.
        EntraEamValidation.Authority = _entra.Urls.First();
    }

    public async Task DisposeAsync()
    {
        _client.Dispose();
        await _entra.DisposeAsync();
    }

    private async Task<string> SignAsync(string audience = Application, string user = Email, string? tid = null, int expiresInSeconds = 3600)
    {
        var response = await _client.PostAsJsonAsync($"/{Tenant}/v2.0/sign", new IdTokenRequest(audience, user, tid, expiresInSeconds));
        return await response.EnsureSuccessStatusCode().Content.ReadAsStringAsync();
    }

    [Fact]
    public async Task ValidateAsync_AcceptsATokenOfTheTenantForTheApplicationAndUser_WhateverTheUsernamesCase()
    {
        var result = await EntraEamValidation.ValidateAsync(await SignAsync(), Tenant, Application, Email);

        Assert.True(result.IsValid);
        Assert.Equal(Tenant, result.ClaimsIdentity.FindFirst("tid")!.Value);
        Assert.Equal(Email, result.ClaimsIdentity.FindFirst("preferred_username")!.Value);
        Assert.True((await EntraEamValidation.ValidateAsync(await SignAsync(user: "User@Example.COM"), Tenant, Application, Email)).IsValid);
    }

    [Theory]
    [InlineData("another audience")]
    [InlineData("expired")]
    [InlineData("another key")]
    [InlineData("another tenant")]
    [InlineData("another user")]
    public async Task ValidateAsync_RefusesAToken(string fault)
    {
        // With expiresInSeconds at -600 the token expired ten minutes ago, and the stub puts its
        // issue time five minutes before that. The default branch signs with a fresh RSA key but
        // the right issuer, audience and claims, so only the signature fails.
        var token = fault switch
        {
            "another audience" => await SignAsync(audience: "app-2"),
            "expired" => await SignAsync(expiresInSeconds: -600),
            "another tenant" => await SignAsync(tid: "tenant-2"),
            "another user" => await SignAsync(user: "other@example.com"),
            _ => new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
            {
                Issuer = $"{_entra.Urls.First()}/{Tenant}/v2.0",
                Audience = Application,
                Subject = new ClaimsIdentity([new Claim("tid", Tenant), new Claim("preferred_username", Email)]),
                SigningCredentials = new SigningCredentials(new RsaSecurityKey(RSA.Create(2048)), SecurityAlgorithms.RsaSha256)
            })
        };

        // Each refusal must throw ValvavanOpenIdConnectException rather than return a result.
        await Assert.ThrowsAsync<ValvavanOpenIdConnectException>(() => EntraEamValidation.ValidateAsync(token, Tenant, Application, Email));
    }
}
