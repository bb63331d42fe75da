/*
 * Extends the Identity user with logon method, one-time code, TOTP, passkey display and expiry
 * fields, which become extra columns of the same users table.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json;
using Microsoft.AspNetCore.Identity;

namespace WELBELIX.Core.Entities;

public class Employee : IdentityUser
{
    public int LogonMethod { get; set; }
    public int EmailLogonVerificationType { get; set; }
    public string? EmailLogonOneTimeCode { get; set; }
    public DateTime? EmailLogonOneTimeCodeExpiry { get; set; }
    public int TotpDigits { get; set; }
    public string? TotpSeed { get; set; }
    public int PasskeyDisplayType { get; set; }
    public bool MapToDomainUsername { get; set; }
    public bool IsNoPasswordUser { get; set; }
    public DateTime? ExpiryDate { get; set; }
    public bool IsExpired { get; set; }

    [NotMapped]
    public Dictionary<string, string> Attributes
    {
        // Each read deserializes a new dictionary, empty when AttributesJson is blank, so changes
        // to the returned dictionary are lost unless it is assigned back, which rewrites
        // AttributesJson.
        get => string.IsNullOrWhiteSpace(AttributesJson) ? new() : JsonSerializer.Deserialize<Dictionary<string, string>>(AttributesJson)!;
        set => AttributesJson = JsonSerializer.Serialize(value);
    }
    public string? AttributesJson { get; set; }
}
