/*
 * User-to-role assignment as a pair of string ids, matching MigrationUser.Id and MigrationRole.Id.
 */
namespace WELBELIX.Web.Modules.HESv4Migration.Models;

public class MigrationUserRole
{
    public string? UserId { get; set; }
    public string? RoleId { get; set; }
}
