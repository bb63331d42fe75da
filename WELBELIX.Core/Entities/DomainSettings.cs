/*
 * Settings for one domain: credentials, sync options and workstation logon settings as JSON text,
 * with Type and UserRemovalBehavior held as plain numbers.
 */
namespace WELBELIX.Core.Entities;

public class DomainSettings
{
    public string Id { get; set; } = Guid.NewGuid().ToString();
    public int Type { get; set; }
    public string? Name { get; set; }
    public string? Credentials { get; set; }
    public string? SyncGroupName { get; set; }
    public bool SyncDisabled { get; set; }
    public int UserRemovalBehavior { get; set; }
    public string? WorkstationPasswordlessLogonSettingsJson { get; set; }
}
