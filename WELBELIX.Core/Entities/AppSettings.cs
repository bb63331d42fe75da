/*
 * Mail sender, locale, footer and logo settings in one table; a new object gets a fresh GUID key,
 * while the seeded row's key is "1".
 */
namespace WELBELIX.Core.Entities;

public class AppSettings
{
    public string Id { get; set; } = Guid.NewGuid().ToString();
    public int EmailProvider { get; set; }
    public string? EmailSenderName { get; set; }
    public string? EmailSenderMail { get; set; }
    /// <summary>Stored protected by Data Protection; IDataProtectionService unprotects it.</summary>
    public string? EmailSettingsJson { get; set; }
    public string? EmailLocale { get; set; }
    public string? EmailFooter { get; set; }
    public string? Logo { get; set; }
}
