/*
 * Link between a user and a domain-settings row, with directory identity and sync timestamps.
 */
namespace WELBELIX.Web.Modules.HESv4Migration.Models;
public class MigrationUserDomain
{
    /// <summary>
    /// The generated GUID default survives only when no Id is assigned; the migration service
    /// copies the source Id over it.
    /// </summary>
    public string Id { get; set; } = Guid.NewGuid().ToString();
    public string? ApplicationUserId { get; set; }
    public string? DomainSettingsId { get; set; }

    public string? UserGuid { get; set; }
    public string? UserPrincipalName { get; set; }
    
    public DateTime? LastPasswordChange { get; set; } 
    
    public DateTime? LastSyncedAt { get; set; }
}
