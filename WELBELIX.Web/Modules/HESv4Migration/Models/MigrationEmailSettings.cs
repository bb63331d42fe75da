/*
 * Email configuration block of the export. Provider is not set by the migration service, so it
 * keeps "SMTP". SettingsJson holds either the stored settings JSON or one rebuilt from separate
 * sender columns.
 */
namespace WELBELIX.Web.Modules.HESv4Migration.Models;

public class MigrationEmailSettings
{
    public string Provider { get; set; } = "SMTP";
    public string? SettingsJson { get; set; }
    public string? Logo { get; set; }
    public string? Locale { get; set; }
    public string? Footer { get; set; }
}
