/*
 * Brings the database schema up to date at start and seeds one administrator account from the
 * command line flags. It runs in a scope of its own because the context and the Identity managers
 * are scoped services. Any Identity call that fails stops start-up with an exception that lists
 * its error descriptions.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using WELBELIX.Core.Entities;
using WELBELIX.Infrastructure;

namespace WELBELIX.Web.Initialization
{
    public static class DatabaseInitializer
    {
        public const string AdministratorRole = "Administrator";

        /// <summary>
        /// Applies the migrations, then makes the administrator named by the command line flags,
        /// once: a later start with the same flags finds the user and leaves it as it is.
        /// </summary>
        public static async Task InitializeAsync(IServiceProvider services)
        {
            using var scope = services.CreateScope();
            await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().Database.MigrateAsync();

            var configuration = scope.ServiceProvider.GetRequiredService<IConfiguration>();
            var userName = configuration[CommandLineArgs.UserName];
            var email = configuration[CommandLineArgs.UserEmail];
            var password = configuration[CommandLineArgs.UserPassword];
            // Without all three flags the start only migrates, and no role or user is made.
            if (userName == null || email == null || password == null)
                return;

            var roleManager = scope.ServiceProvider.GetRequiredService<RoleManager<IdentityRole>>();
            if (!await roleManager.RoleExistsAsync(AdministratorRole))
                Check(await roleManager.CreateAsync(new IdentityRole(AdministratorRole)));

            var userManager = scope.ServiceProvider.GetRequiredService<UserManager<Employee>>();
            // The check is by user name only: an existing user keeps its password, email and
            // roles, even when the flags differ.
            if (await userManager.FindByNameAsync(userName) != null)
                return;

            var user = new Employee { UserName = userName, Email = email, EmailConfirmed = true };
            // If creation succeeds but adding the role fails, the user is left without the role,
            // and the next start finds the user and returns early.
            Check(await userManager.CreateAsync(user, password));
            Check(await userManager.AddToRoleAsync(user, AdministratorRole));
        }

        private static void Check(IdentityResult result)
        {
            if (!result.Succeeded)
                throw new InvalidOperationException(string.Join(" ", result.Errors.Select(e => e.Description)));
        }
    }
}
