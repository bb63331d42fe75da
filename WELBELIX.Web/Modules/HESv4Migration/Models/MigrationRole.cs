/*
 * Carries one Identity role moved in a migration: its id, name and normalized name.
 */
namespace WELBELIX.Web.Modules.HESv4Migration.Models;

public class MigrationRole
{
    public string? Id { get; set; }
    public string? Name { get; set; }
    public string? NormalizedName { get; set; }
}
