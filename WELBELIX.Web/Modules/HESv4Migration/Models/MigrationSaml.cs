/*
 * SAML service-provider settings in export form. The migration service fills only Id, Name and
 * AssertionAttributes; it sets every other field to null, false, zero or DateTime.MinValue.
 */
namespace WELBELIX.Web.Modules.HESv4Migration.Models;

public class MigrationSaml
{
    public string? Id { get; set; }
    public string? Name { get; set; }
    public string? Issuer { get; set; }
    public Uri? AcsDestination { get; set; }
    public bool UseAcsArtifact { get; set; }
    public Uri? SingleLogoutDestination { get; set; }
    public Uri? NameIdentifierFormat { get; set; }
    public bool RequestSignatureValidation { get; set; }
    public string? SignatureValidationCertificateBase64 { get; set; }
    public string? SignatureAlgorithm { get; set; }
    /// <summary>
    /// Keyed by attribute value and mapping to the attribute key, the reverse of the source party's
    /// key-to-value pairs.
    /// </summary>
    public Dictionary<string,string> AssertionAttributes { get; set; } = new();
    public int ReauthenticationInterval { get; set; }
    public string? IdpCertificateData { get; set; }
    public string? IdpCertificateThumbprint { get; set; }
    public string? IdpCertificateSubject { get; set; }
    public DateTime IdpCertificateValidFrom { get; set; }
    public DateTime IdpCertificateValidTo { get; set; }
}
