/*
 * Adds typed access to per-application properties to the OpenIddict application manager, and turns
 * an application into the page's details model. A property is written by filling a descriptor from
 * the stored application, replacing one key and updating. It is read back by parsing the stored
 * JSON string as the requested type. GetDetailsModelAsync gathers the id, name, client id, grant
 * permissions, redirect lists and PKCE requirement into one OidcApplicationDetailsModel, with a
 * kind chosen from the properties and types.
 */
using System.Text.Json;
using WELBELIX.Core.Models.OIDC;
using WELBELIX.Web.Modules.EntraEAM;
using OpenIddict.Abstractions;
using static OpenIddict.Abstractions.OpenIddictConstants;

namespace WELBELIX.Web.Extensions
{
    public static class OpenIddictApplicationManagerExtensions
    {
        /// <summary>
        /// The value is stored under its key as a JSON string, not as an object: the export reads
        /// the properties as a dictionary of strings.
        /// </summary>
        public static async Task<T> GetPropertiesByKeyAsync<T>(this IOpenIddictApplicationManager manager, object application, string key)
        {
            var properties = await manager.GetPropertiesAsync(application);
            // A missing key yields default(T), for example null for a class; a present key must
            // hold a JSON string, whose text is then parsed as T.
            return properties.TryGetValue(key, out var value) ? JsonSerializer.Deserialize<T>(value.GetString()!)! : default!;
        }

        public static async Task SetPropertiesByKeyAsync(this IOpenIddictApplicationManager manager, object application, string key, object value)
        {
            var descriptor = new OpenIddictApplicationDescriptor();
            // Populating from the stored application first keeps every other field, permission and
            // property when UpdateAsync writes the descriptor back.
            await manager.PopulateAsync(descriptor, application);
            // Two steps: an object with A = 1 becomes the text {"A":1}, and that text is stored as
            // a JSON string element, which is the form GetPropertiesByKeyAsync reads.
            descriptor.Properties[key] = JsonSerializer.SerializeToElement(JsonSerializer.Serialize(value));
            await manager.UpdateAsync(application, descriptor);
        }

        public static async Task<OidcApplicationDetailsModel> GetDetailsModelAsync(this IOpenIddictApplicationManager manager, object application)
        {
            var permissions = await manager.GetPermissionsAsync(application);
            var properties = await manager.GetPropertiesAsync(application);
            // The entra_eam_settings key decides first, even for a native or public client;
            // otherwise native beats public, so a public native client is native, and a
            // confidential non-native one is web.
            var entraEam = properties.ContainsKey("entra_eam_settings");

            return new OidcApplicationDetailsModel
            {
                Id = await manager.GetIdAsync(application),
                Kind = entraEam ? "entra_eam"
                    : await manager.HasApplicationTypeAsync(application, ApplicationTypes.Native) ? "native"
                    : await manager.HasClientTypeAsync(application, ClientTypes.Public) ? "spa"
                    : "web",
                Name = await manager.GetDisplayNameAsync(application),
                ClientId = await manager.GetClientIdAsync(application),
                AuthorizationCodeFlow = permissions.Contains(Permissions.GrantTypes.AuthorizationCode),
                RefreshTokenFlow = permissions.Contains(Permissions.GrantTypes.RefreshToken),
                ImplicitFlow = permissions.Contains(Permissions.GrantTypes.Implicit),
                RedirectUris = (await manager.GetRedirectUrisAsync(application)).ToArray(),
                PostLogoutRedirectUris = (await manager.GetPostLogoutRedirectUrisAsync(application)).ToArray(),
                RequirePKCE = await manager.HasRequirementAsync(application, Requirements.Features.ProofKeyForCodeExchange),
                Properties = entraEam ? JsonSerializer.Serialize(await manager.GetEntraSettingsAsync(application)) : null
            };
        }
    }
}
