using Microsoft.AspNetCore.DataProtection;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using WELBELIX.Infrastructure;

namespace WELBELIX.Tests;

/// <summary>A SQLite file of its own for each test, migrated by Initial as the program does.</summary>
public static class TestDatabase
{
    public static string NewConnectionString() => $"Data Source={Path.Combine(Path.GetTempPath(), $"welbelix-{Guid.NewGuid():N}.db")};Pooling=False";

    /// <summary>The stores the program registers, on a new migrated SQLite file.</summary>
    public static IServiceCollection AddTestDatabase(this IServiceCollection services)
    {
        var connectionString = NewConnectionString();
        services.AddLogging();
        services.AddDataProtection().UseEphemeralDataProtectionProvider();
        services.AddDbContext<ApplicationDbContext>(o => o.UseSqlite(connectionString, x => x.MigrationsAssembly("WELBELIX.Migrations.MsSql")));
        services.AddOpenIddict().AddCore(o => o.UseEntityFrameworkCore().UseDbContext<ApplicationDbContext>());
        using var provider = services.BuildServiceProvider();
        using var scope = provider.CreateScope();
        scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().Database.Migrate();
        return services;
    }
}
