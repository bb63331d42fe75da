/*
 * Exported FIDO2 passkey record holding the stored public key, counters, attestation data and
 * timestamps. Transports and Descriptor are computed views over TransportsJson and DescriptorJson
 * and are excluded from EF mapping by NotMapped; the JSON strings are the stored form.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json;
using Fido2NetLib.Objects;

namespace WELBELIX.Web.Modules.HESv4Migration.Models;

public class MigrationFido2Credential
{
	public string Id { get; set; }
	public string? UserName { get; set; }
	public byte[]? UserId { get; set; }
	public byte[]? PublicKey { get; set; }
	public byte[]? UserHandle { get; set; }
	public uint SignCount { get; set; }
	public bool IsBackupEligible { get; set; }
	public bool IsBackedUp { get; set; }
	public string? AttestationFormat { get; set; }
	public byte[]? AttestationObject { get; set; }
	public byte[]? AttestationClientDataJSON { get; set; }
	public Guid AaGuid { get; set; }
	public string? AuthenticatorName { get; set; }
	public AuthenticatorAttachment AuthenticatorAttachment { get; set; }
	public DateTime AddedAt { get; set; }
	public DateTime LastUsedAt { get; set; }
	/// <summary>
	/// Blank TransportsJson reads as null. Malformed JSON is not caught here, so a JsonException
	/// reaches the caller, unlike the views in MigrationDomainSettings.
	/// </summary>
	[NotMapped]
	public AuthenticatorTransport[]? Transports
    {
        get
        {
            if (!string.IsNullOrWhiteSpace(TransportsJson))
                return JsonSerializer.Deserialize<AuthenticatorTransport[]>(TransportsJson);
            return null;
        }
        // Assigning null writes the text "null". When both are set in one initializer, assign the
        // JSON string after this property.
        set => TransportsJson = JsonSerializer.Serialize(value);
	}
	public string? TransportsJson { get; set; }
	[NotMapped]
	public PublicKeyCredentialDescriptor? Descriptor
    {
        get
        {
            if (!string.IsNullOrWhiteSpace(DescriptorJson))
                return JsonSerializer.Deserialize<PublicKeyCredentialDescriptor>(DescriptorJson);
            return null;
        }
        set => DescriptorJson = JsonSerializer.Serialize(value);
	}
	public string? DescriptorJson { get; set; }
    
	/// <summary>
	/// Left null by the migration service.
	/// </summary>
	public string? ApplicationUserId { get; set; }
}
