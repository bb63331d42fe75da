/*
 * One registered passkey: its public key, user handle, signature counter, attestation data,
 * authenticator details and use times, with the descriptor kept as JSON text.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json;
using Fido2NetLib.Objects;

namespace WELBELIX.Core.Entities;

public class Fido2StoredCredential
{
    public string Id { get; set; } = Guid.NewGuid().ToString();
    public byte[]? UserId { get; set; }
    public byte[]? PublicKey { get; set; }
    public byte[]? UserHandle { get; set; }
    /// <summary>
    /// Stored in a bigint column, which holds every uint value from 0 to 4294967295.
    /// </summary>
    public uint SignCount { get; set; }
    public bool IsBackupEligible { get; set; }
    public bool IsBackedUp { get; set; }
    public string? AttestationFormat { get; set; }
    public byte[]? AttestationObject { get; set; }
    public byte[]? AttestationClientDataJSON { get; set; }
    public Guid AaGuid { get; set; }
    public string? AuthenticatorName { get; set; }
    public int AuthenticatorAttachment { get; set; }
    public DateTime AddedAt { get; set; }
    public DateTime LastUsedAt { get; set; }
    public string? TransportsJson { get; set; }
    [NotMapped]
    public PublicKeyCredentialDescriptor? Descriptor
    {
        // Built anew from DescriptorJson on each read and null when that text is blank, so edits
        // to the returned object are kept only by assigning it back.
        get
        {
            if (!string.IsNullOrWhiteSpace(DescriptorJson))
                return JsonSerializer.Deserialize<PublicKeyCredentialDescriptor>(DescriptorJson);
            return null;
        }
        set => DescriptorJson = JsonSerializer.Serialize(value);
    }
    public string? DescriptorJson { get; set; }
}
