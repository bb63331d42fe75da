/*
 * Root object of a migration export: one list per exported table plus a single email-settings
 * block. Lists refer to each other only by string ids such as UserId, RoleId and DomainSettingsId,
 * not by object references, so a reader joins them by id. Every list and the email block start
 * non-null, so a section that is never filled still appears as an empty collection.
 */
using System.Text.Json;
using WELBELIX.Core.Entities;
using WELBELIX.Core.Enums;
using WELBELIX.Core.Models.Web.Account;
using Microsoft.AspNetCore.Identity;
using OpenIddict.EntityFrameworkCore.Models;

namespace WELBELIX.Web.Modules.HESv4Migration.Models;

public class MigrationData
{
    public List<MigrationUser> Users { get; set; } = new();
    public List<MigrationUserToken> UserTokens { get; set; } = new();
    public List<MigrationRole> Roles { get; set; } = new();
    public List<MigrationUserRole> UserRoles { get; set; } = new();
    public List<MigrationPosition> Positions { get; set; } = new();

    public List<MigrationDepartment> Departments { get; set; } = new();

    public List<MigrationDomainSettings> DomainSettings { get; set; } = new();
    public List<MigrationUserDomain> UserDomains { get; set; } = new();
    public List<MigrationFido2Credential> Fido2Credentials { get; set; } = new();
    public List<MigrationOidcApplication> OidcApps { get; set; } = new();
    public List<MigrationOidcAuthorization> OidcAuthorizations { get; set; } = new();
    /// <summary>
    /// Entries here are built per assertion-attribute key, not per relying party.
    /// </summary>
    public List<MigrationSaml> SamlApps { get; set; } = new();
    public List<MigrationUserAttribute> UserAttributes { get; set; } = new();

    public List<MigrationWorkstation> Workstations { get; set; } = new();
    public List<MigrationWsFed> WsFedApps { get; set; } = new();
    public List<MigrationSoftwareVault> SoftwareVaults { get; set; } = new();

    public MigrationEmailSettings EmailSettings { get; set; } = new();
}
