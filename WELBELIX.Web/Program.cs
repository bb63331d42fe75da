/*
 * Builds and starts the web application. It reads command line flags into configuration and
 * registers the database, Identity, OpenIddict, Blazor server components and per-circuit UI
 * services. It then migrates and seeds the database before the pipeline serves requests.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using WELBELIX.Core.Constants;
using WELBELIX.Core.Entities;
using WELBELIX.Core.Interfaces;
using WELBELIX.Infrastructure;
using WELBELIX.Web;
using WELBELIX.Web.Components;
using WELBELIX.Web.Initialization;
using WELBELIX.Web.Middleware;
using WELBELIX.Web.Modules.EntraEAM;
using WELBELIX.Web.Modules.HESv4Migration;
using WELBELIX.Web.Modules.NetworkFilter;

var builder = WebApplication.CreateBuilder(args);
// The site's files and the framework's scripts are served from the build output in every environment.
builder.WebHost.UseStaticWebAssets();
CommandLineArgs.AddInMemoryCollection(args, builder.Configuration);
AppConstants.Server.Url = builder.Configuration["ServerSettings:Url"]!;
// Without EntraEam:Authority, the value EntraEamValidation already holds stays in place.
EntraEamValidation.Authority = builder.Configuration["EntraEam:Authority"] ?? EntraEamValidation.Authority;

const string migrationsAssembly = "WELBELIX.Migrations.MsSql";
builder.Services.AddDbContext<ApplicationDbContext>((services, options) =>
{
    // SQL Server is the product's database; SQLite stands in where no SQL Server runs.
    var configuration = services.GetRequiredService<IConfiguration>();
    var connectionString = configuration.GetConnectionString("DefaultConnection");
    // Only the exact value Sqlite selects SQLite; any other value, or none, uses SQL Server.
    if (configuration["Database:Provider"] == "Sqlite")
        options.UseSqlite(connectionString, sqlite => sqlite.MigrationsAssembly(migrationsAssembly));
    else
        options.UseSqlServer(connectionString, sqlServer => sqlServer.MigrationsAssembly(migrationsAssembly));
});

builder.Services.AddIdentity<Employee, IdentityRole>()
    .AddEntityFrameworkStores<ApplicationDbContext>()
    .AddDefaultTokenProviders();
builder.Services.ConfigureApplicationCookie(options =>
{
    options.LoginPath = "/login";
    options.AccessDeniedPath = "/access-denied";
});
builder.Services.AddOpenIddict()
    .AddCore(options => options.UseEntityFrameworkCore().UseDbContext<ApplicationDbContext>());

builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddCascadingAuthenticationState();
builder.Services.AddHttpContextAccessor();
builder.Services.AddEndpointsApiExplorer();
builder.Services.AddSwaggerGen();

// These services are scoped, so in an interactive server circuit each user's dialogs, toasts and
// breadcrumbs last for that circuit.
builder.Services.AddScoped<IDataProtectionService, DataProtectionService>();
builder.Services.AddScoped<HESv4MigrationService>();
builder.Services.AddScoped<INetworkFilterService, NetworkFilterService>();
builder.Services.AddScoped<IModalDialogService, ModalDialogService>();
builder.Services.AddScoped<ToastService>();
builder.Services.AddScoped<BreadcrumbsService>();

var app = builder.Build();

// Migration and seeding finish before any middleware is added, so the first request meets the
// current schema.
await DatabaseInitializer.InitializeAsync(app.Services);

// When ServerSettings:NetworkFilter is true, the filter runs first, ahead of authentication; a
// missing value reads as false.
if (app.Configuration.GetValue<bool>("ServerSettings:NetworkFilter"))
    app.UseMiddleware<NetworkFilterMiddleware>();

app.UseAuthentication();
// This runs after authentication, so the user is already known, and before the Swagger endpoints.
app.UseMiddleware<SwaggerAuthorizedMiddleware>();
app.UseSwagger();
app.UseSwaggerUI();
app.UseAuthorization();
app.UseAntiforgery();

app.MapStaticAssets();
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();

app.Run();

public partial class Program;
