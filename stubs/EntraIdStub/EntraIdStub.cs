// A stand-in of Microsoft Entra ID, for machines that reach no Microsoft server. It is not Entra's
// code: it serves what EntraEamValidation reads of a tenant, its OpenID metadata and signing keys,
// and signs ID tokens with its own key, which Entra does before the token reaches that validation.
// Start: dotnet run --project stubs/EntraIdStub -- --urls http://127.0.0.1:5100
using System.Security.Claims;
using System.Security.Cryptography;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace Stubs;

/// <summary>What the caller asks to be signed: the audience, the user, and how long the token lives.</summary>
public record IdTokenRequest(string Aud, string PreferredUsername, string? Tid = null, int ExpiresInSeconds = 3600);

public static class EntraIdStub
{
    public static void Main(string[] args) => Create(args).Run();

    public static WebApplication Create(string[] args)
    {
        var app = WebApplication.CreateBuilder(args).Build();
        var key = new RsaSecurityKey(RSA.Create(2048)) { KeyId = Guid.NewGuid().ToString("N") };

        string BaseUrl(HttpRequest request) => $"{request.Scheme}://{request.Host}";
        string Issuer(HttpRequest request, string tenant) => $"{BaseUrl(request)}/{tenant}/v2.0";

        app.MapGet("/{tenant}/v2.0/.well-known/openid-configuration", (HttpRequest request, string tenant) => Results.Json(new Dictionary<string, object>
        {
            ["issuer"] = Issuer(request, tenant),
            ["jwks_uri"] = $"{BaseUrl(request)}/{tenant}/discovery/v2.0/keys",
            ["id_token_signing_alg_values_supported"] = new[] { SecurityAlgorithms.RsaSha256 }
        }));

        app.MapGet("/{tenant}/discovery/v2.0/keys", () =>
        {
            var parameters = key.Rsa.ExportParameters(false);
            return Results.Json(new
            {
                keys = new[]
                {
                    new { kty = "RSA", use = "sig", kid = key.KeyId, n = Base64UrlEncoder.Encode(parameters.Modulus), e = Base64UrlEncoder.Encode(parameters.Exponent) }
                }
            });
        });

        // The token's tid is the tenant of the address unless the request names another.
        app.MapPost("/{tenant}/v2.0/sign", (HttpRequest request, string tenant, IdTokenRequest token) =>
        {
            var expires = DateTime.UtcNow.AddSeconds(token.ExpiresInSeconds);
            var issuedAt = expires.AddMinutes(-5) < DateTime.UtcNow ? expires.AddMinutes(-5) : DateTime.UtcNow;
            return new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
            {
                Issuer = Issuer(request, tenant),
                Audience = token.Aud,
                IssuedAt = issuedAt,
                NotBefore = issuedAt,
                Expires = expires,
                Subject = new ClaimsIdentity(new[]
                {
                    new Claim("tid", token.Tid ?? tenant),
                    new Claim("preferred_username", token.PreferredUsername)
                }),
                SigningCredentials = new SigningCredentials(key, SecurityAlgorithms.RsaSha256)
            });
        });

        return app;
    }
}
