/*
 * Links an employee to a domain by id, with the user's identifiers there and the last password
 * change and sync times.
 */
namespace WELBELIX.Core.Entities;

public class EmployeeDomain
{
    public string Id { get; set; } = Guid.NewGuid().ToString();
    public string? EmployeeId { get; set; }
    public string? DomainSettingsId { get; set; }
    public string? UserGuid { get; set; }
    public string? UserPrincipalName { get; set; }
    public DateTime? LastPasswordChange { get; set; }
    public DateTime? LastSyncedAt { get; set; }
}
