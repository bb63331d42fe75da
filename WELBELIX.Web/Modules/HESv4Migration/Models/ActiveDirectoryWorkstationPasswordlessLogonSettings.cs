/*
 * JSON shape for Active Directory workstation passwordless logon settings, read from
 * MigrationDomainSettings.WorkstationPasswordlessLogonSettingsJson. The attributes fix the
 * camelCase property names expected in that JSON.
 */
using System.Text.Json.Serialization;

namespace WELBELIX.Web.Modules.HESv4Migration.Models;

public class ActiveDirectoryWorkstationPasswordlessLogonSettings
{
    [JsonPropertyName("cspName")]
    public string? CspName { get; set; }
    [JsonPropertyName("certificateConfig")]
    public string? CertificateConfig { get; set; }
    [JsonPropertyName("certificateTemplateId")]
    public string? CertificateTemplateId { get; set; }
}
