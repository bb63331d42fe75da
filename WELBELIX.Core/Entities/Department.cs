/*
 * Named department row, keyed by a GUID string made on construction.
 */
namespace WELBELIX.Core.Entities;

public class Department
{
    public string Id { get; set; } = Guid.NewGuid().ToString();
    public string? Name { get; set; }
}
