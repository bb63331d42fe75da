/*
 * Department id and name pair, copied as is from the Departments table.
 */
namespace WELBELIX.Web.Modules.HESv4Migration.Models;

public class MigrationDepartment
{
    public string? Id { get; set; }
    public string? Name { get; set; }
}
