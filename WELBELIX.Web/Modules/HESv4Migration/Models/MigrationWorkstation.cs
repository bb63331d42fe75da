/*
 * Registered workstation record copied one-to-one from the Workstations table, including its
 * passwordless flag and client version.
 */
namespace WELBELIX.Web.Modules.HESv4Migration.Models;

public class MigrationWorkstation
{
    public string? Id { get; set; }
    public string? Name { get; set; }
    public bool IsPasswordlessEnabled { get; set; }
    public string? FriendlyName { get; set; }
    public string? OS { get; set; }
    public string? ClientAppVersion { get; set; }
    public DateTime RegistrationDate { get; set; }
}
