/*
 * Holds one OIDC client as moved in a migration: its identity, secret and types, and the scopes,
 * permissions and redirect addresses it is granted.
 */
namespace WELBELIX.Web.Modules.HESv4Migration.Models;

public class MigrationOidcApplication
{
    public string? ClientId { get; set; }
    public string? ClientSecret { get; set; }
    /// <summary>
    /// The arrays and the dictionary start empty rather than null, so a client that has none of
    /// them still reads as empty lists.
    /// </summary>
    public string[] AllowedScopes { get; set; } = [];
    public string? MigratedId { get; set; }
    public string? DisplayName { get; set; }
    public string? ClientType { get; set; }
    public string? ConsentType { get; set; }
    public string? ApplicationType { get; set; }
    public string[] Permissions { get; set; } = [];
    public string[] RedirectUris { get; set; } = [];
    public string[] PostLogoutRedirectUris { get; set; } = [];
    public Dictionary<string, string> Properties { get; set; } = new();
}
