/*
 * A WS-Federation relying party: realm, reply and logout addresses, name identifier format, token
 * type and lifetime, and the identity provider certificate's data, thumbprint, subject and
 * validity dates.
 */
namespace WELBELIX.Core.Entities;

public class WsFedRelyingParty
{
    public string Id { get; set; } = Guid.NewGuid().ToString();
    public string? Name { get; set; }
    public string? Realm { get; set; }
    public string? ReplyUrl { get; set; }
    public string? LogoutRedirectUrl { get; set; }
    public int SamlNameIdentifierFormat { get; set; }
    public string? TokenType { get; set; }
    public int IdentityTokenLifetime { get; set; }
    public string? IdpCertificateData { get; set; }
    public string? IdpCertificateThumbprint { get; set; }
    public string? IdpCertificateSubject { get; set; }
    public DateTime IdpCertificateValidFrom { get; set; }
    public DateTime IdpCertificateValidTo { get; set; }
}
