/*
 * Holds the migrated email sender name, address and provider kind.
 */
namespace WELBELIX.Web.Modules.HESv4Migration.Models;

public class EmailSettings
{
    public EmailProvider EmailProvider { get; set; }
    public string? SenderName { get; set; }
    public string? SenderEmail { get; set; }
}
