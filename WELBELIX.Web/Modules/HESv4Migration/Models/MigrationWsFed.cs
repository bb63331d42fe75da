/*
 * WS-Federation relying-party settings in export form. The name identifier format is held as a
 * string, and IdP certificate details are copied from the source.
 */
namespace WELBELIX.Web.Modules.HESv4Migration.Models;

public class MigrationWsFed
{
    public string? Id { get; set; }
    public string? Name { get; set; }
    /// <summary>
    /// The migration service assigns the source value, so this 300 default applies only to
    /// instances built without it.
    /// </summary>
    public int IdentityTokenLifetime { get; set; } = 5 * 60;
    public string? Realm { get; set; }
    public string? ReplyUrl { get; set; }
    public string? LogoutRedirectUrl { get; set; }

    public string? SamlNameIdentifierFormat { get; set; }

    public string? TokenType { get; set; }
    public string? IdpCertificateData { get; set; }
    public string? IdpCertificateThumbprint { get; set; }
    public string? IdpCertificateSubject { get; set; }
    public DateTime IdpCertificateValidFrom { get; set; }
    public DateTime IdpCertificateValidTo { get; set; }
}
