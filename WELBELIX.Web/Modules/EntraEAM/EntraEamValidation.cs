/*
 * Validates an Entra ID token against the tenant's published OpenID metadata, then checks that its
 * tenant and username claims match what the caller expects.
 */
using WELBELIX.Core.Exceptions;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Protocols;
using Microsoft.IdentityModel.Protocols.OpenIdConnect;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Threading.Tasks;

namespace WELBELIX.Web.Modules.EntraEAM
{
    public static class EntraEamValidation
    {
        /// <summary>Entra ID's address; a setting points it elsewhere, such as at a stand-in.</summary>
        public static string Authority { get; set; } = "https://login.microsoftonline.com";

        public static async Task<TokenValidationResult> ValidateAsync(string token, string tenantId, string applicationId, string userEmail)
        {
            string metadataAddress = $"{Authority}/{tenantId}/v2.0/.well-known/openid-configuration";

            // HTTPS is required only when the address is HTTPS, so an http Authority can still be
            // read; a new manager per call fetches the metadata again on every validation.
            var configurationManager = new ConfigurationManager<OpenIdConnectConfiguration>(metadataAddress, new OpenIdConnectConfigurationRetriever(),
                new HttpDocumentRetriever { RequireHttps = metadataAddress.StartsWith("https:") });
            var config = await configurationManager.GetConfigurationAsync();

            // The token must carry an expiry, be unexpired within one minute of skew, be signed by
            // a key from the metadata, have the metadata's issuer and list the application id as
            // its audience.
            var validationParams = new TokenValidationParameters
            {
                RequireExpirationTime = true,
                ValidateLifetime = true,
                ClockSkew = TimeSpan.FromMinutes(1),

                RequireSignedTokens = true,
                ValidateIssuerSigningKey = true,
                IssuerSigningKeys = config.SigningKeys,

                ValidateIssuer = true,
                ValidIssuer = config.Issuer,

                ValidateAudience = true,
                ValidAudience = applicationId
            };

            var handler = new JsonWebTokenHandler();
            var result = await handler.ValidateTokenAsync(token, validationParams);
            // Every failure from the checks above is reported with this one message.
            if (!result.IsValid)
                throw new ValvavanOpenIdConnectException("Token validation failure.");

            // The tid claim must match the tenant exactly, including case. A token without a tid
            // claim ends in a NullReferenceException, not ValvavanOpenIdConnectException.
            var tid = result.ClaimsIdentity.FindFirst("tid").Value;
            if (!tid.Equals(tenantId))
                throw new ValvavanOpenIdConnectException("The tenant id parameter has an invalid value.");

            // Unlike the tenant, the username is compared after lowercasing both sides; a missing
            // preferred_username claim also ends in a NullReferenceException.
            var preferredUsername = result.ClaimsIdentity.FindFirst("preferred_username").Value;
            if (!preferredUsername.ToLower().Equals(userEmail.ToLower()))
                throw new ValvavanOpenIdConnectException("The preferred username parameter has an invalid value.");

            // Callers get the full result, including the claims identity.
            return result;
        }
    }
}
