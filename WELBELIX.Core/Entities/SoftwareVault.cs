/*
 * A registered software vault with device model, OS, app version, registration state, keys and
 * owner id; RegistrationCompleted starts false.
 */
namespace WELBELIX.Core.Entities;

public class SoftwareVault
{
    public string Id { get; set; } = Guid.NewGuid().ToString();
    public string? Model { get; set; }
    public string? OS { get; set; }
    public string? ClientAppVersion { get; set; }
    public DateTime RegistrationDate { get; set; }
    public bool RegistrationCompleted { get; set; }
    public string? AuthenticatorKey { get; set; }
    public string? RSAPublicKey { get; set; }
    public string? OwnerId { get; set; }
}
