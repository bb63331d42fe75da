/*
 * Named position row, keyed by a GUID string made on construction.
 */
namespace WELBELIX.Core.Entities;

public class Position
{
    public string Id { get; set; } = Guid.NewGuid().ToString();
    public string? Name { get; set; }
}
