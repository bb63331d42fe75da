/*
 * A registered workstation with its names, OS, client app version, registration time and whether
 * passwordless logon is on.
 */
namespace WELBELIX.Core.Entities;

public class Workstation
{
    public string Id { get; set; } = Guid.NewGuid().ToString();
    public string? Name { get; set; }
    public bool IsPasswordlessEnabled { get; set; }
    public string? FriendlyName { get; set; }
    public string? OS { get; set; }
    public string? ClientAppVersion { get; set; }
    public DateTime RegistrationDate { get; set; }
}
