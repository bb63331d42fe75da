/*
 * Entity Framework context for the Identity users and roles, the OpenIddict entities and the app's
 * own tables. Table names follow the DbSet property names, which the hand-written migrations
 * repeat, so renaming a property changes the table it maps to.
 */
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using WELBELIX.Core.Entities;

namespace WELBELIX.Infrastructure;

public class ApplicationDbContext : IdentityDbContext<Employee>
{
    public ApplicationDbContext(DbContextOptions<ApplicationDbContext> options) : base(options)
    {
    }

    /// <summary>
    /// The same set as the inherited Users under another name; it adds no table.
    /// </summary>
    public DbSet<Employee> Employees => Set<Employee>();
    /// <summary>
    /// The null! start is replaced when the DbContext constructor fills the DbSet properties.
    /// </summary>
    public DbSet<Position> Positions { get; set; } = null!;
    public DbSet<Department> Departments { get; set; } = null!;
    public DbSet<DomainSettings> DomainSettings { get; set; } = null!;
    public DbSet<EmployeeDomain> EmployeeDomains { get; set; } = null!;
    public DbSet<Fido2StoredCredential> Fido2StoredCredentials { get; set; } = null!;
    public DbSet<SamlRelyingParty> SamlRelyingParties { get; set; } = null!;
    public DbSet<AppSettings> AppSettings { get; set; } = null!;
    public DbSet<Workstation> Workstations { get; set; } = null!;
    public DbSet<WsFedRelyingParty> WsFedRelyingParties { get; set; } = null!;
    public DbSet<SoftwareVault> SoftwareVaults { get; set; } = null!;

    // The migrations are written by hand, without a model snapshot.
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        => optionsBuilder.ConfigureWarnings(w => w.Ignore(RelationalEventId.PendingModelChangesWarning));

    protected override void OnModelCreating(ModelBuilder builder)
    {
        // Maps the Identity tables; UseOpenIddict then adds the application, authorization, scope
        // and token entities that the migration creates as the OpenIddict tables.
        base.OnModelCreating(builder);
        builder.UseOpenIddict();
    }
}
