/*
 * Entra ID workstation certificate data, parsed from the same JSON column as the Active Directory
 * variant. MigrationDomainSettings.Type decides which shape is read.
 */
namespace WELBELIX.Web.Modules.HESv4Migration.Models;

public class EntraIdWorkstationPasswordlessLogonSettings
{
    public string? CertificateBase64 { get; set; }
    public string? CertificatePassword { get; set; }
    public string? PublicCertificateBase64 { get; set; }
    public string? CertificateThumbprint { get; set; }
    public string? CertificateSubject { get; set; }
    public DateTime CertificateValidFrom { get; set; }
    public DateTime CertificateValidTo { get; set; }
    
}
