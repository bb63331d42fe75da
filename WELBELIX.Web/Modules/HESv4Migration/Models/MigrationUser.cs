/*
 * Carries one user account moved in a migration. It holds the standard Identity columns, from the
 * password hash to the lockout state, along with the logon method, the email one-time code, the
 * TOTP and passkey settings, and the account's expiry.
 */
namespace WELBELIX.Web.Modules.HESv4Migration.Models;

public class MigrationUser
{
    public string? Id { get; set; }
    public string? UserName { get; set; }
    public string? NormalizedUserName { get; set; }
    public string? Email { get; set; }
    public string? NormalizedEmail { get; set; }
    public bool EmailConfirmed { get; set; }
    public string? PasswordHash { get; set; }
    public string? PhoneNumber { get; set; }
    public bool PhoneNumberConfirmed { get; set; }
    public bool TwoFactorEnabled { get; set; }
    public DateTimeOffset? LockoutEnd { get; set; }
    public bool LockoutEnabled { get; set; }
    public int AccessFailedCount { get; set; }
    /// <summary>
    /// LogonMethod, EmailLogonVerificationType and PasskeyDisplayType declare no members, so these
    /// fields carry the stored numbers as they are.
    /// </summary>
    public LogonMethod LogonMethod { get; set; }
    public EmailLogonVerificationType EmailLogonVerificationType { get; set; }
    public string? EmailLogonOneTimeCode { get; set; }
    public DateTime? EmailLogonOneTimeCodeExpiry { get; set; }
    public int TotpDigits { get; set; }
    public string? TotpSeed { get; set; }
    public PasskeyDisplayType PasskeyDisplayType { get; set; }
    public bool MapToDomainUsername { get; set; }
    public bool IsNoPasswordUser { get; set; }
    public DateTime? ExpiryDate { get; set; }
    public bool IsExpired { get; set; }
}
