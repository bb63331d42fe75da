/*
 * Registered software vault record. UserId holds the source row's OwnerId, and AuthenticatorKey
 * and RSAPublicKey are copied as stored strings.
 */
namespace WELBELIX.Web.Modules.HESv4Migration.Models;

public class MigrationSoftwareVault
{
    public string? Id { get; set; }
    public string? Model { get; set; }
    public string? OS { get; set; }
    public string? ClientAppVersion { get; set; }
    public DateTime RegistrationDate { get; set; }
	public bool RegistrationCompleted { get; set; }

	public string? AuthenticatorKey { get; set; }
    public string? RSAPublicKey { get; set; }
    public string? UserId { get; set; }
}
