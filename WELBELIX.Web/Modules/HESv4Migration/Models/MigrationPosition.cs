/*
 * Position id and name pair, copied as is from the Positions table.
 */
namespace WELBELIX.Web.Modules.HESv4Migration.Models;

public class MigrationPosition
{
    public string? Id { get; set; }
    public string? Name { get; set; }
}
