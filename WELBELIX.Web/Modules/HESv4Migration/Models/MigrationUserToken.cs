/*
 * Carries one stored user token moved in a migration, keyed by user, login provider and name.
 */
namespace WELBELIX.Web.Modules.HESv4Migration.Models;

public class MigrationUserToken
{
    public string? UserId { get; set; }
    public string? LoginProvider { get; set; }
    public string? Name { get; set; }
    public string? Value { get; set; }
}
