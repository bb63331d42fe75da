/*
 * Builds an in-memory export of the identity store: users, tokens, roles, org units, domain links,
 * passkeys, OIDC clients, SAML and WS-Fed relying parties, workstations, software vaults and email
 * settings, all copied into Migration* models. GetMigrationJsonAsync reads each table in full with
 * its own query, then projects the rows inside one MigrationData initializer. Most sections are
 * field-by-field copies with enum casts. The OIDC section parses JSON columns, and the SAML
 * section is rebuilt from assertion-attribute pairs rather than copied per relying party. The
 * first AppSettings row goes through the data-protection service before its email fields are read.
 */
using System.Security.Claims;
using System.Text.Json;
using WELBELIX.Core.Entities;
using WELBELIX.Core.Interfaces;
using WELBELIX.Infrastructure;
using WELBELIX.Web.Modules.HESv4Migration.Models;
using Microsoft.EntityFrameworkCore;
using OpenIddict.EntityFrameworkCore.Models;

namespace WELBELIX.Web.Modules.HESv4Migration
{
    /// <summary>
    /// Holds only the injected context and data-protection service, so it carries no state from one
    /// export call to the next.
    /// </summary>
    public class HESv4MigrationService
    {
        private readonly ApplicationDbContext _dbContext;
        private readonly IDataProtectionService _dataProtectionService;

        public HESv4MigrationService(ApplicationDbContext efContext, IDataProtectionService dataProtectionService)
        {
            _dbContext = efContext;
            _dataProtectionService = dataProtectionService;
        }

        /// <summary>
        /// Queries run one after another on the shared context, each awaited before the next, since
        /// an EF Core context does not support parallel operations. Every table is loaded whole, so
        /// memory use grows with all of them together.
        /// </summary>
        public async Task<MigrationData> GetMigrationJsonAsync()
        {
            var employees = await _dbContext.Employees.ToListAsync();
            // Sorted in memory after the full load. This order carries into Users and into the
            // flattened UserAttributes, which walks the same list.
            var users = employees.OrderBy(u => u.UserName).ToList();

            var userTokens = await _dbContext.UserTokens.ToListAsync();

            var roles = await _dbContext.Roles.ToListAsync();

            var userRoles = await _dbContext.UserRoles.ToListAsync();

            var positions = await _dbContext.Positions.ToListAsync();

            var departments = await _dbContext.Departments.ToListAsync();

            // Enum fields of these rows, and of users and passkeys, are converted by plain casts,
            // which keep the numeric value. The source and migration enums must therefore agree
            // member by member on those values.
            var domainSettings = await _dbContext.DomainSettings.ToListAsync();

            // EmployeeId becomes ApplicationUserId in the export, and the row Id is copied over
            // the model's generated GUID default.
            var employeeDomains = await _dbContext.EmployeeDomains.ToListAsync();

            // In the passkey projection, Transports and Descriptor are set to null before
            // TransportsJson and DescriptorJson. The null setters write the text "null" into those
            // JSON fields, and the following assignments overwrite it with the stored strings.
            // Swapping the order would replace the stored JSON with "null".
            var passkeys = await _dbContext.Fido2StoredCredentials.ToListAsync();

            // OpenIddict applications come through the generic Set<> of the EF Core application
            // entity. Their Permissions, RedirectUris, PostLogoutRedirectUris and Properties
            // columns are JSON text that is parsed per client below.
            var oidcClients = await _dbContext
                .Set<OpenIddictEntityFrameworkCoreApplication>()
                .ToListAsync();

            // SAML output is not one entry per relying party. All assertion-attribute pairs of all
            // parties are pooled, and pairs whose value is ExternalId (any case) are dropped. Each
            // remaining key gives one MigrationSaml, with the first occurrence winning. Its Name
            // comes from the first party that maps that same key to ExternalId, or is null when
            // none does.
            var samlSps = await _dbContext.SamlRelyingParties.ToListAsync();

            // Only the first AppSettings row is read. The data-protection call on it comes before
            // the email block below reads EmailSettingsJson, EmailSenderName, EmailSenderMail and
            // the other email fields from the same object.
            var appSettings = await _dbContext.AppSettings.FirstOrDefaultAsync();
            await _dataProtectionService.UnprotectAppSettingsAsync(appSettings);

            var workstations = await _dbContext.Workstations.ToListAsync();
            // WS-Fed parties map one-to-one. SamlNameIdentifierFormat is turned into its ToString
            // text, and IdentityTokenLifetime is copied, so the model's 300 default is replaced.
            var wsFedApps = await _dbContext.WsFedRelyingParties.ToListAsync();

            // Each vault's OwnerId is exported under the name UserId.
            var softwareVaults = await _dbContext.SoftwareVaults.ToListAsync();

            // SAML trace: party A has {"uid": "ExternalId"} and party B has {"uid": "Email"}.
            // Removing ExternalId values from the pool leaves ("uid", "Email"), which gives one
            // entry with Id "uid". Name is "A" because A maps "uid" to ExternalId.
            // AssertionAttributes gathers pairs with key "uid" and value ExternalId and inverts
            // them to {"ExternalId": "uid"}. Email SettingsJson uses the stored EmailSettingsJson
            // when present; otherwise it serializes a new EmailSettings built from the provider,
            // sender name and sender address columns.
            var migration = new MigrationData
            {
                Users = users.Select(u => new MigrationUser
                {
                    Id = u.Id,
                    UserName = u.UserName!,
                    NormalizedUserName = u.NormalizedUserName!,
                    Email = u.Email!,
                    NormalizedEmail = u.NormalizedEmail!,
                    EmailConfirmed = u.EmailConfirmed,
                    PasswordHash = u.PasswordHash!,
                    PhoneNumber = u.PhoneNumber!,
                    PhoneNumberConfirmed = u.PhoneNumberConfirmed,
                    TwoFactorEnabled = u.TwoFactorEnabled,
                    LockoutEnd = u.LockoutEnd,
                    LockoutEnabled = u.LockoutEnabled,
                    AccessFailedCount = u.AccessFailedCount,
                    LogonMethod = (LogonMethod)u.LogonMethod,
                    EmailLogonVerificationType = (EmailLogonVerificationType)u.EmailLogonVerificationType,
                    EmailLogonOneTimeCode = u.EmailLogonOneTimeCode!,
                    EmailLogonOneTimeCodeExpiry = u.EmailLogonOneTimeCodeExpiry,
                    TotpDigits = u.TotpDigits,
                    TotpSeed = u.TotpSeed!,
                    PasskeyDisplayType = (PasskeyDisplayType)u.PasskeyDisplayType,
                    MapToDomainUsername = u.MapToDomainUsername,
                    IsNoPasswordUser = u.IsNoPasswordUser,
                    ExpiryDate = u.ExpiryDate,
                    IsExpired = u.IsExpired
                }).ToList(),
                UserTokens = userTokens.Select(t => new MigrationUserToken
                {
                    UserId = t.UserId,
                    LoginProvider = t.LoginProvider,
                    Name = t.Name,
                    Value = t.Value
                }).ToList(),
                Roles = roles.Select(r => new MigrationRole
                {
                    Id = r.Id,
                    Name = r.Name!,
                    NormalizedName = r.NormalizedName!
                }).ToList(),
                UserRoles = userRoles.Select(ur => new MigrationUserRole
                {
                    UserId = ur.UserId,
                    RoleId = ur.RoleId
                }).ToList(),
                Positions = positions.Select(p => new MigrationPosition { Id = p.Id, Name = p.Name }).ToList(),
                Departments = departments.Select(d => new MigrationDepartment { Id = d.Id, Name = d.Name })
                    .ToList(),
                DomainSettings = domainSettings.Select(ds => new MigrationDomainSettings
                {
                    Id = ds.Id,
                    Type = (DomainType)ds.Type,
                    Name = ds.Name,
                    Credentials = ds.Credentials,
                    SyncGroupName = ds.SyncGroupName,
                    SyncDisabled = ds.SyncDisabled,
                    UserRemovalBehavior = (WELBELIX.Core.Enums.DomainUserRemovalBehavior)ds.UserRemovalBehavior,
                    WorkstationPasswordlessLogonSettingsJson = ds.WorkstationPasswordlessLogonSettingsJson
                }).ToList(),
                UserDomains = employeeDomains.Select(ed => new MigrationUserDomain
                {
                    Id = ed.Id,
                    ApplicationUserId = ed.EmployeeId,
                    DomainSettingsId = ed.DomainSettingsId,
                    UserGuid = ed.UserGuid,
                    UserPrincipalName = ed.UserPrincipalName,
                    LastPasswordChange = ed.LastPasswordChange,
                    LastSyncedAt = ed.LastSyncedAt
                }).ToList(),
                Fido2Credentials = passkeys.Select(pk => new MigrationFido2Credential
                {
                    Id = pk.Id,
                    UserId = pk.UserId,
                    PublicKey = pk.PublicKey,
                    UserHandle = pk.UserHandle,
                    SignCount = pk.SignCount,
                    IsBackupEligible = pk.IsBackupEligible,
                    IsBackedUp = pk.IsBackedUp,
                    AttestationFormat = pk.AttestationFormat,
                    AttestationObject = pk.AttestationObject,
                    AttestationClientDataJSON = pk.AttestationClientDataJSON,
                    AaGuid = pk.AaGuid,
                    AuthenticatorName = pk.AuthenticatorName,
                    AuthenticatorAttachment = (Fido2NetLib.Objects.AuthenticatorAttachment)pk.AuthenticatorAttachment,
                    AddedAt = pk.AddedAt,
                    LastUsedAt = pk.LastUsedAt,
                    Transports = null,
                    TransportsJson = pk.TransportsJson,
                    Descriptor = null,
                    DescriptorJson = pk.DescriptorJson,
                    ApplicationUserId = null
                }).ToList(),
                OidcApps = oidcClients.Select(oc =>
                {
                    // Null or empty Permissions yields an empty array, and so does JSON null. Any
                    // other text that is not a string array throws from the deserializer and
                    // aborts the whole export.
                    var permissions = string.IsNullOrEmpty(oc.Permissions)
                        ? new string[] { }
                        : JsonSerializer.Deserialize<string[]>(oc.Permissions) ?? new string[] { };

                    // Scope permissions carry the prefix "scp:". Example: ["ept:token",
                    // "scp:openid", "scp:profile", "scp:openid"] gives AllowedScopes ["openid",
                    // "profile"], while the full list still goes into Permissions.
                    var scopes = permissions
                        .Where(p => p.StartsWith("scp:"))
                        .Select(p => p.Substring("scp:".Length))
                        .Distinct()
                        .ToArray();

                    // MigratedId keeps the source application key. RedirectUris and
                    // PostLogoutRedirectUris follow the same empty-or-parse rule as Permissions.
                    // Properties falls back to an empty dictionary only when the column is null.
                    return new MigrationOidcApplication
                    {
                        ClientId = oc.ClientId!,
                        ClientSecret = oc.ClientSecret!,
                        AllowedScopes = scopes,

                        MigratedId = oc.Id,
                        DisplayName = oc.DisplayName,
                        ClientType = oc.ClientType,
                        ConsentType = oc.ConsentType,
                        ApplicationType = oc.ApplicationType,
                        Permissions = permissions,
                        RedirectUris = string.IsNullOrEmpty(oc.RedirectUris)
                            ? new string[] { }
                            : JsonSerializer.Deserialize<string[]>(oc.RedirectUris) ?? new string[] { },
                        PostLogoutRedirectUris = string.IsNullOrEmpty(oc.PostLogoutRedirectUris)
                            ? new string[] { }
                            : JsonSerializer.Deserialize<string[]>(oc.PostLogoutRedirectUris) ?? new string[] { },
                        Properties = oc.Properties is null
                            ? new Dictionary<string, string>()
                            : JsonSerializer.Deserialize<Dictionary<string, string>>(oc.Properties) ??
                              new Dictionary<string, string>()
                    };
                }).ToList(),
                SamlApps = samlSps.Where(s => s.AssertionAttributes != null).SelectMany(s => s.AssertionAttributes)
                    .Where(kv => !string.Equals(kv.Value, "ExternalId", StringComparison.OrdinalIgnoreCase))
                    .DistinctBy(kv => kv.Key).Select(kv => new MigrationSaml
                    {
                        Id = kv.Key,
                        Name = samlSps.FirstOrDefault(x =>
                            x.AssertionAttributes?.Any(a => string.Equals(a.Key, kv.Key) && string.Equals(a.Value, "ExternalId", StringComparison.OrdinalIgnoreCase)) == true)?.Name!,
                        Issuer = null,
                        AcsDestination = null,
                        UseAcsArtifact = false,
                        SingleLogoutDestination = null,
                        NameIdentifierFormat = null,
                        RequestSignatureValidation = false,
                        SignatureValidationCertificateBase64 = null,
                        SignatureAlgorithm = null,
                        AssertionAttributes = samlSps.Where(s => s.AssertionAttributes != null)
                            .SelectMany(s => s.AssertionAttributes)
                            .Where(kv => string.Equals(kv.Value, "ExternalId", StringComparison.OrdinalIgnoreCase))
                            .Where(a => string.Equals(a.Key, kv.Key))
                            .DistinctBy(kv => kv.Value).ToDictionary(kv => kv.Value, kv => kv.Key),
                        ReauthenticationInterval = 0,
                        IdpCertificateData = null,
                        IdpCertificateThumbprint = null,
                        IdpCertificateSubject = null,
                        IdpCertificateValidFrom = DateTime.MinValue,
                        IdpCertificateValidTo = DateTime.MinValue
                    }).ToList(),
                UserAttributes = users.SelectMany(u => u.Attributes.Select(attr => new MigrationUserAttribute
                {
                    UserId = u.Id,
                    Key = attr.Key,
                    Value = attr.Value
                })).ToList(),
                Workstations = workstations.Select(w => new MigrationWorkstation
                {
                    Id = w.Id,
                    Name = w.Name,
                    IsPasswordlessEnabled = w.IsPasswordlessEnabled,
                    FriendlyName = w.FriendlyName,
                    OS = w.OS,
                    ClientAppVersion = w.ClientAppVersion,
                    RegistrationDate = w.RegistrationDate
                }).ToList(),
                WsFedApps = wsFedApps.Select(w => new MigrationWsFed
                {
                    Id = w.Id,
                    Name = w.Name,
                    Realm = w.Realm,
                    ReplyUrl = w.ReplyUrl,
                    LogoutRedirectUrl = w.LogoutRedirectUrl,
                    SamlNameIdentifierFormat = w.SamlNameIdentifierFormat.ToString(),
                    TokenType = w.TokenType,
                    IdentityTokenLifetime = w.IdentityTokenLifetime,
                    IdpCertificateData = w.IdpCertificateData,
                    IdpCertificateThumbprint = w.IdpCertificateThumbprint,
                    IdpCertificateSubject = w.IdpCertificateSubject,
                    IdpCertificateValidFrom = w.IdpCertificateValidFrom,
                    IdpCertificateValidTo = w.IdpCertificateValidTo
                }).ToList(),
                SoftwareVaults = softwareVaults.Select(sv => new MigrationSoftwareVault
                {
                    Id = sv.Id,
                    Model = sv.Model,
                    OS = sv.OS,
                    ClientAppVersion = sv.ClientAppVersion,
                    RegistrationDate = sv.RegistrationDate,
                    RegistrationCompleted = sv.RegistrationCompleted,
                    AuthenticatorKey = sv.AuthenticatorKey,
                    RSAPublicKey = sv.RSAPublicKey,
                    UserId = sv.OwnerId
                }).ToList(),
                EmailSettings = new MigrationEmailSettings()
                {
                    SettingsJson = appSettings.EmailSettingsJson ?? JsonSerializer.Serialize(new EmailSettings()
                    {
                        EmailProvider = (EmailProvider)appSettings.EmailProvider,
                        SenderName = appSettings.EmailSenderName!,
                        SenderEmail = appSettings.EmailSenderMail!
                    }),
                    Logo = appSettings.Logo,
                    Locale = appSettings.EmailLocale,
                    Footer = appSettings.EmailFooter,
                }
            };

            // No JSON is produced here; the MigrationData object itself is returned.
            return migration;
        }
    }
}
