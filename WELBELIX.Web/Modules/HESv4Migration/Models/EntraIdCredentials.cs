/*
 * Entra ID credential fields, deserialized from MigrationDomainSettings.Credentials using default
 * property names.
 */
namespace WELBELIX.Web.Modules.HESv4Migration.Models;

public class EntraIdCredentials
{
    public string? TenantId { get; set; }
    public string? ApplicationId { get; set; }
    public string? ClientSecret { get; set; }
}
