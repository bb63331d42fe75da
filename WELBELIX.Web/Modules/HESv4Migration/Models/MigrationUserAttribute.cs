/*
 * One key-value attribute of a user, flattened out of that user's Attributes collection.
 */
namespace WELBELIX.Web.Modules.HESv4Migration.Models;

public class MigrationUserAttribute
{
    public string? UserId { get; set; }
    public string? Key { get; set; }
    public string? Value { get; set; }
}
