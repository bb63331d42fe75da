/*
 * Reads and writes one application's Entra tenant and application ids as a JSON-named object kept
 * under one property key on an OpenIddict application.
 */
using WELBELIX.Web.Extensions;
using OpenIddict.Abstractions;
using System.Threading.Tasks;

namespace WELBELIX.Web.Modules.EntraEAM
{
    public static class EntraEamExtensions
    {
        public static Task<EntraEamSettings> GetEntraSettingsAsync(this IOpenIddictApplicationManager manager, object application)
        {
            // The same key must be used here and in the setter, or saved settings are not found.
            return manager.GetPropertiesByKeyAsync<EntraEamSettings>(application, "entra_eam_settings");
        }

        public static async Task SetEntraSettingsAsync(this IOpenIddictApplicationManager manager, object application, EntraEamSettings settings)
        {
            await manager.SetPropertiesByKeyAsync(application, "entra_eam_settings", settings);
        }
    }

    /// <summary>
    /// The JSON names fix the stored shape; both ids may be null.
    /// </summary>
    public class EntraEamSettings
    {
        [System.Text.Json.Serialization.JsonPropertyName("tenantId")]
        public string? TenantId { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("applicationId")]
        public string? ApplicationId { get; set; }
    }
}
