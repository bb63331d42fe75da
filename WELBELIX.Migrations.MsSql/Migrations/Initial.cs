/*
 * Creates the whole SQL Server schema in one step: the app's own tables, the Identity tables for
 * Employee and the OpenIddict tables, then their foreign keys and indexes, and last one seeded
 * AppSettings row. Tables that others point at are created before the tables that reference them,
 * and Down drops them in the reverse dependency order. Column types follow the SQL Server
 * provider's defaults: strings with no length become nvarchar(max), bool becomes bit, DateTime
 * becomes datetime2, Guid becomes uniqueidentifier and byte arrays become varbinary(max). Every
 * string key column is capped at 450 characters, which keeps it within SQL Server's 900-byte index
 * key limit.
 */
using Microsoft.EntityFrameworkCore.Migrations;
#nullable disable
namespace WELBELIX.Migrations.MsSql.Migrations
{
    /// <inheritdoc />
    public partial class Initial : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Columns mirror the AppSettings entity one to one; only Id and EmailProvider are NOT
            // NULL, and EmailSettingsJson holds the protected text that DataProtectionService
            // unprotects.
            migrationBuilder.CreateTable(
                name: "AppSettings",
                columns: table => new
                {
                    Id = table.Column<string>(maxLength: 450, nullable: false),
                    EmailProvider = table.Column<int>(nullable: false),
                    EmailSenderName = table.Column<string>(nullable: true),
                    EmailSenderMail = table.Column<string>(nullable: true),
                    EmailSettingsJson = table.Column<string>(nullable: true),
                    EmailLocale = table.Column<string>(nullable: true),
                    EmailFooter = table.Column<string>(nullable: true),
                    Logo = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    // A GUID string is 36 characters, well inside the 450 limit of this key.
                    table.PrimaryKey("PK_AppSettings", x => x.Id);
                });

            // Roles table from Identity; NormalizedName is capped at 256 so it can carry the
            // unique RoleNameIndex created further down.
            migrationBuilder.CreateTable(
                name: "AspNetRoles",
                columns: table => new
                {
                    Id = table.Column<string>(maxLength: 450, nullable: false),
                    Name = table.Column<string>(maxLength: 256, nullable: true),
                    NormalizedName = table.Column<string>(maxLength: 256, nullable: true),
                    ConcurrencyStamp = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    // ConcurrencyStamp has no length cap because it is never indexed; Identity
                    // compares it to spot edits made between a read and a save.
                    table.PrimaryKey("PK_AspNetRoles", x => x.Id);
                });

            // The users table holds the Employee fields first and then the inherited IdentityUser
            // fields; each non-nullable entity property such as LogonMethod or IsExpired maps to a
            // NOT NULL column, so rows inserted outside the app need values for them.
            migrationBuilder.CreateTable(
                name: "AspNetUsers",
                columns: table => new
                {
                    Id = table.Column<string>(maxLength: 450, nullable: false),
                    LogonMethod = table.Column<int>(nullable: false),
                    EmailLogonVerificationType = table.Column<int>(nullable: false),
                    EmailLogonOneTimeCode = table.Column<string>(nullable: true),
                    EmailLogonOneTimeCodeExpiry = table.Column<DateTime>(nullable: true),
                    TotpDigits = table.Column<int>(nullable: false),
                    TotpSeed = table.Column<string>(nullable: true),
                    PasskeyDisplayType = table.Column<int>(nullable: false),
                    MapToDomainUsername = table.Column<bool>(nullable: false),
                    IsNoPasswordUser = table.Column<bool>(nullable: false),
                    ExpiryDate = table.Column<DateTime>(nullable: true),
                    IsExpired = table.Column<bool>(nullable: false),
                    AttributesJson = table.Column<string>(nullable: true),
                    UserName = table.Column<string>(maxLength: 256, nullable: true),
                    NormalizedUserName = table.Column<string>(maxLength: 256, nullable: true),
                    Email = table.Column<string>(maxLength: 256, nullable: true),
                    NormalizedEmail = table.Column<string>(maxLength: 256, nullable: true),
                    EmailConfirmed = table.Column<bool>(nullable: false),
                    PasswordHash = table.Column<string>(nullable: true),
                    SecurityStamp = table.Column<string>(nullable: true),
                    ConcurrencyStamp = table.Column<string>(nullable: true),
                    PhoneNumber = table.Column<string>(nullable: true),
                    PhoneNumberConfirmed = table.Column<bool>(nullable: false),
                    TwoFactorEnabled = table.Column<bool>(nullable: false),
                    LockoutEnd = table.Column<DateTimeOffset>(nullable: true),
                    LockoutEnabled = table.Column<bool>(nullable: false),
                    AccessFailedCount = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    // LockoutEnd uses datetimeoffset and keeps its offset, while the Employee
                    // dates such as ExpiryDate use datetime2 with no offset.
                    table.PrimaryKey("PK_AspNetUsers", x => x.Id);
                });

            // Department rows stand alone: no table in this migration references them.
            migrationBuilder.CreateTable(
                name: "Departments",
                columns: table => new
                {
                    Id = table.Column<string>(maxLength: 450, nullable: false),
                    Name = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Departments", x => x.Id);
                });

            // Mirrors DomainSettings; Type and UserRemovalBehavior are NOT NULL ints, so a row
            // left at the defaults stores 0 for both.
            migrationBuilder.CreateTable(
                name: "DomainSettings",
                columns: table => new
                {
                    Id = table.Column<string>(maxLength: 450, nullable: false),
                    Type = table.Column<int>(nullable: false),
                    Name = table.Column<string>(nullable: true),
                    Credentials = table.Column<string>(nullable: true),
                    SyncGroupName = table.Column<string>(nullable: true),
                    SyncDisabled = table.Column<bool>(nullable: false),
                    UserRemovalBehavior = table.Column<int>(nullable: false),
                    WorkstationPasswordlessLogonSettingsJson = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_DomainSettings", x => x.Id);
                });

            // EmployeeId and DomainSettingsId are plain nullable columns with no foreign key, so
            // the database neither checks that they point at existing rows nor removes these rows
            // when an employee or domain is deleted.
            migrationBuilder.CreateTable(
                name: "EmployeeDomains",
                columns: table => new
                {
                    Id = table.Column<string>(maxLength: 450, nullable: false),
                    EmployeeId = table.Column<string>(nullable: true),
                    DomainSettingsId = table.Column<string>(nullable: true),
                    UserGuid = table.Column<string>(nullable: true),
                    UserPrincipalName = table.Column<string>(nullable: true),
                    LastPasswordChange = table.Column<DateTime>(nullable: true),
                    LastSyncedAt = table.Column<DateTime>(nullable: true)
                },
                constraints: table =>
                {
                    // Those id columns lack the 450 cap and so are nvarchar(max), which SQL Server
                    // cannot use as an index key; only Id is indexed here.
                    table.PrimaryKey("PK_EmployeeDomains", x => x.Id);
                });

            // SignCount is bigint because SQL Server has no unsigned int, and the entity's uint
            // range fits in it; AaGuid becomes uniqueidentifier and the key and attestation data
            // varbinary(max).
            migrationBuilder.CreateTable(
                name: "Fido2StoredCredentials",
                columns: table => new
                {
                    Id = table.Column<string>(maxLength: 450, nullable: false),
                    UserId = table.Column<byte[]>(nullable: true),
                    PublicKey = table.Column<byte[]>(nullable: true),
                    UserHandle = table.Column<byte[]>(nullable: true),
                    SignCount = table.Column<long>(nullable: false),
                    IsBackupEligible = table.Column<bool>(nullable: false),
                    IsBackedUp = table.Column<bool>(nullable: false),
                    AttestationFormat = table.Column<string>(nullable: true),
                    AttestationObject = table.Column<byte[]>(nullable: true),
                    AttestationClientDataJSON = table.Column<byte[]>(nullable: true),
                    AaGuid = table.Column<Guid>(nullable: false),
                    AuthenticatorName = table.Column<string>(nullable: true),
                    AuthenticatorAttachment = table.Column<int>(nullable: false),
                    AddedAt = table.Column<DateTime>(nullable: false),
                    LastUsedAt = table.Column<DateTime>(nullable: false),
                    TransportsJson = table.Column<string>(nullable: true),
                    DescriptorJson = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    // Only Id is indexed; varbinary(max) columns such as UserId and UserHandle
                    // cannot be index keys.
                    table.PrimaryKey("PK_Fido2StoredCredentials", x => x.Id);
                });

            // OpenIddict's application store; ClientId is capped at 100 so it can carry the unique
            // filtered index below, while the secret, URIs, permissions and settings are unbounded
            // text.
            migrationBuilder.CreateTable(
                name: "OpenIddictApplications",
                columns: table => new
                {
                    Id = table.Column<string>(maxLength: 450, nullable: false),
                    ApplicationType = table.Column<string>(maxLength: 50, nullable: true),
                    ClientId = table.Column<string>(maxLength: 100, nullable: true),
                    ClientSecret = table.Column<string>(nullable: true),
                    ClientType = table.Column<string>(maxLength: 50, nullable: true),
                    ConcurrencyToken = table.Column<string>(maxLength: 50, nullable: true),
                    ConsentType = table.Column<string>(maxLength: 50, nullable: true),
                    DisplayName = table.Column<string>(nullable: true),
                    DisplayNames = table.Column<string>(nullable: true),
                    JsonWebKeySet = table.Column<string>(nullable: true),
                    Permissions = table.Column<string>(nullable: true),
                    PostLogoutRedirectUris = table.Column<string>(nullable: true),
                    Properties = table.Column<string>(nullable: true),
                    RedirectUris = table.Column<string>(nullable: true),
                    Requirements = table.Column<string>(nullable: true),
                    Settings = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    // Authorizations and tokens reference this key, so the table is created before
                    // them.
                    table.PrimaryKey("PK_OpenIddictApplications", x => x.Id);
                });

            // Scopes have no foreign keys; Name is capped at 200 so it can carry its unique index.
            migrationBuilder.CreateTable(
                name: "OpenIddictScopes",
                columns: table => new
                {
                    Id = table.Column<string>(maxLength: 450, nullable: false),
                    ConcurrencyToken = table.Column<string>(maxLength: 50, nullable: true),
                    Description = table.Column<string>(nullable: true),
                    Descriptions = table.Column<string>(nullable: true),
                    DisplayName = table.Column<string>(nullable: true),
                    DisplayNames = table.Column<string>(nullable: true),
                    Name = table.Column<string>(maxLength: 200, nullable: true),
                    Properties = table.Column<string>(nullable: true),
                    Resources = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OpenIddictScopes", x => x.Id);
                });

            // Like Departments, a stand-alone name list keyed by GUID strings.
            migrationBuilder.CreateTable(
                name: "Positions",
                columns: table => new
                {
                    Id = table.Column<string>(maxLength: 450, nullable: false),
                    Name = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Positions", x => x.Id);
                });

            // AssertionAttributesJson holds the serialized dictionary; a NULL or blank value reads
            // back as a null dictionary.
            migrationBuilder.CreateTable(
                name: "SamlRelyingParties",
                columns: table => new
                {
                    Id = table.Column<string>(maxLength: 450, nullable: false),
                    Name = table.Column<string>(nullable: true),
                    AssertionAttributesJson = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SamlRelyingParties", x => x.Id);
                });

            // OwnerId is nvarchar(max) with no foreign key, so the database neither ties vault
            // rows to a user row nor removes them with it.
            migrationBuilder.CreateTable(
                name: "SoftwareVaults",
                columns: table => new
                {
                    Id = table.Column<string>(maxLength: 450, nullable: false),
                    Model = table.Column<string>(nullable: true),
                    OS = table.Column<string>(nullable: true),
                    ClientAppVersion = table.Column<string>(nullable: true),
                    RegistrationDate = table.Column<DateTime>(nullable: false),
                    RegistrationCompleted = table.Column<bool>(nullable: false),
                    AuthenticatorKey = table.Column<string>(nullable: true),
                    RSAPublicKey = table.Column<string>(nullable: true),
                    OwnerId = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SoftwareVaults", x => x.Id);
                });

            // RegistrationDate is NOT NULL, so an unset DateTime is stored as DateTime.MinValue,
            // which datetime2 accepts.
            migrationBuilder.CreateTable(
                name: "Workstations",
                columns: table => new
                {
                    Id = table.Column<string>(maxLength: 450, nullable: false),
                    Name = table.Column<string>(nullable: true),
                    IsPasswordlessEnabled = table.Column<bool>(nullable: false),
                    FriendlyName = table.Column<string>(nullable: true),
                    OS = table.Column<string>(nullable: true),
                    ClientAppVersion = table.Column<string>(nullable: true),
                    RegistrationDate = table.Column<DateTime>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Workstations", x => x.Id);
                });

            // The certificate validity dates are NOT NULL datetime2 columns, while the certificate
            // data, thumbprint and subject are nullable text; IdentityTokenLifetime and
            // SamlNameIdentifierFormat are plain ints.
            migrationBuilder.CreateTable(
                name: "WsFedRelyingParties",
                columns: table => new
                {
                    Id = table.Column<string>(maxLength: 450, nullable: false),
                    Name = table.Column<string>(nullable: true),
                    Realm = table.Column<string>(nullable: true),
                    ReplyUrl = table.Column<string>(nullable: true),
                    LogoutRedirectUrl = table.Column<string>(nullable: true),
                    SamlNameIdentifierFormat = table.Column<int>(nullable: false),
                    TokenType = table.Column<string>(nullable: true),
                    IdentityTokenLifetime = table.Column<int>(nullable: false),
                    IdpCertificateData = table.Column<string>(nullable: true),
                    IdpCertificateThumbprint = table.Column<string>(nullable: true),
                    IdpCertificateSubject = table.Column<string>(nullable: true),
                    IdpCertificateValidFrom = table.Column<DateTime>(nullable: false),
                    IdpCertificateValidTo = table.Column<DateTime>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_WsFedRelyingParties", x => x.Id);
                });

            // First of the dependent tables: each table from here on has a foreign key to a table
            // created above. Id is an identity column starting at 1 and rising by 1, so the
            // database, not the app, numbers these rows.
            migrationBuilder.CreateTable(
                name: "AspNetRoleClaims",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    RoleId = table.Column<string>(maxLength: 450, nullable: false),
                    ClaimType = table.Column<string>(nullable: true),
                    ClaimValue = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AspNetRoleClaims", x => x.Id);
                    // Cascade: deleting a role deletes its claims with it.
                    table.ForeignKey(
                        name: "FK_AspNetRoleClaims_AspNetRoles_RoleId",
                        column: x => x.RoleId,
                        principalTable: "AspNetRoles",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Numbered by the database the same way as role claims.
            migrationBuilder.CreateTable(
                name: "AspNetUserClaims",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    UserId = table.Column<string>(maxLength: 450, nullable: false),
                    ClaimType = table.Column<string>(nullable: true),
                    ClaimValue = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AspNetUserClaims", x => x.Id);
                    // Cascade: deleting a user deletes its claims.
                    table.ForeignKey(
                        name: "FK_AspNetUserClaims_AspNetUsers_UserId",
                        column: x => x.UserId,
                        principalTable: "AspNetUsers",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Links a user to an external login provider's key for them.
            migrationBuilder.CreateTable(
                name: "AspNetUserLogins",
                columns: table => new
                {
                    LoginProvider = table.Column<string>(maxLength: 450, nullable: false),
                    ProviderKey = table.Column<string>(maxLength: 450, nullable: false),
                    ProviderDisplayName = table.Column<string>(nullable: true),
                    UserId = table.Column<string>(maxLength: 450, nullable: false)
                },
                constraints: table =>
                {
                    // Keyed by provider and provider key together, so one external login maps to
                    // at most one user, while a user may have several.
                    table.PrimaryKey("PK_AspNetUserLogins", x => new { x.LoginProvider, x.ProviderKey });
                    // Cascade removes a user's external logins with the user.
                    table.ForeignKey(
                        name: "FK_AspNetUserLogins_AspNetUsers_UserId",
                        column: x => x.UserId,
                        principalTable: "AspNetUsers",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Join table between users and roles, with one row per role a user holds.
            migrationBuilder.CreateTable(
                name: "AspNetUserRoles",
                columns: table => new
                {
                    UserId = table.Column<string>(maxLength: 450, nullable: false),
                    RoleId = table.Column<string>(maxLength: 450, nullable: false)
                },
                constraints: table =>
                {
                    // The composite key stops the same role being given to a user twice.
                    table.PrimaryKey("PK_AspNetUserRoles", x => new { x.UserId, x.RoleId });
                    // Deleting a role removes it from every user that held it.
                    table.ForeignKey(
                        name: "FK_AspNetUserRoles_AspNetRoles_RoleId",
                        column: x => x.RoleId,
                        principalTable: "AspNetRoles",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Deleting a user removes all their role links; with both keys cascading,
                    // deleting either side clears the row.
                    table.ForeignKey(
                        name: "FK_AspNetUserRoles_AspNetUsers_UserId",
                        column: x => x.UserId,
                        principalTable: "AspNetUsers",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Stores named token values per user and provider.
            migrationBuilder.CreateTable(
                name: "AspNetUserTokens",
                columns: table => new
                {
                    UserId = table.Column<string>(maxLength: 450, nullable: false),
                    LoginProvider = table.Column<string>(maxLength: 450, nullable: false),
                    Name = table.Column<string>(maxLength: 450, nullable: false),
                    Value = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    // The three-part key allows exactly one value per user, provider and token
                    // name.
                    table.PrimaryKey("PK_AspNetUserTokens", x => new { x.UserId, x.LoginProvider, x.Name });
                    // Cascade removes a user's tokens with the user.
                    table.ForeignKey(
                        name: "FK_AspNetUserTokens_AspNetUsers_UserId",
                        column: x => x.UserId,
                        principalTable: "AspNetUsers",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Authorizations reference applications, so this table comes after
            // OpenIddictApplications and before OpenIddictTokens, which references both.
            migrationBuilder.CreateTable(
                name: "OpenIddictAuthorizations",
                columns: table => new
                {
                    Id = table.Column<string>(maxLength: 450, nullable: false),
                    ApplicationId = table.Column<string>(maxLength: 450, nullable: true),
                    ConcurrencyToken = table.Column<string>(maxLength: 50, nullable: true),
                    CreationDate = table.Column<DateTime>(nullable: true),
                    Properties = table.Column<string>(nullable: true),
                    Scopes = table.Column<string>(nullable: true),
                    Status = table.Column<string>(maxLength: 50, nullable: true),
                    Subject = table.Column<string>(maxLength: 400, nullable: true),
                    Type = table.Column<string>(maxLength: 50, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OpenIddictAuthorizations", x => x.Id);
                    // No onDelete is given, so the key uses no action: the database refuses to
                    // delete an application while authorizations still point at it. ApplicationId
                    // is nullable, so an authorization may have no application.
                    table.ForeignKey(
                        name: "FK_OpenIddictAuthorizations_OpenIddictApplications_ApplicationId",
                        column: x => x.ApplicationId,
                        principalTable: "OpenIddictApplications",
                        principalColumn: "Id");
                });

            // Type is capped at 150 here against 50 in authorizations; ReferenceId is capped at
            // 100 so it can carry its unique index.
            migrationBuilder.CreateTable(
                name: "OpenIddictTokens",
                columns: table => new
                {
                    Id = table.Column<string>(maxLength: 450, nullable: false),
                    ApplicationId = table.Column<string>(maxLength: 450, nullable: true),
                    AuthorizationId = table.Column<string>(maxLength: 450, nullable: true),
                    ConcurrencyToken = table.Column<string>(maxLength: 50, nullable: true),
                    CreationDate = table.Column<DateTime>(nullable: true),
                    ExpirationDate = table.Column<DateTime>(nullable: true),
                    Payload = table.Column<string>(nullable: true),
                    Properties = table.Column<string>(nullable: true),
                    RedemptionDate = table.Column<DateTime>(nullable: true),
                    ReferenceId = table.Column<string>(maxLength: 100, nullable: true),
                    Status = table.Column<string>(maxLength: 50, nullable: true),
                    Subject = table.Column<string>(maxLength: 400, nullable: true),
                    Type = table.Column<string>(maxLength: 150, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OpenIddictTokens", x => x.Id);
                    // As with authorizations, no action on delete: tokens block deleting their
                    // application.
                    table.ForeignKey(
                        name: "FK_OpenIddictTokens_OpenIddictApplications_ApplicationId",
                        column: x => x.ApplicationId,
                        principalTable: "OpenIddictApplications",
                        principalColumn: "Id");
                    // Tokens also block deleting their authorization until they are removed;
                    // ApplicationId and AuthorizationId are both nullable, so a token may have
                    // neither.
                    table.ForeignKey(
                        name: "FK_OpenIddictTokens_OpenIddictAuthorizations_AuthorizationId",
                        column: x => x.AuthorizationId,
                        principalTable: "OpenIddictAuthorizations",
                        principalColumn: "Id");
                });

            // Indexes follow the tables; every foreign key column leads some index, either its
            // own, a composite one or the table's primary key, so joins and cascades can seek by
            // it.
            migrationBuilder.CreateIndex(
                name: "IX_AspNetRoleClaims_RoleId",
                table: "AspNetRoleClaims",
                column: "RoleId");

            // Unique with a filter: without it a unique index on SQL Server holds only one NULL,
            // so the filter lets many roles have a NULL name while non-null names stay unique.
            migrationBuilder.CreateIndex(
                name: "RoleNameIndex",
                table: "AspNetRoles",
                column: "NormalizedName",
                unique: true,
                filter: "[NormalizedName] IS NOT NULL");

            // Serves the cascade from users to their claims.
            migrationBuilder.CreateIndex(
                name: "IX_AspNetUserClaims_UserId",
                table: "AspNetUserClaims",
                column: "UserId");

            // Finds a user's external logins; UserId is not part of this table's key.
            migrationBuilder.CreateIndex(
                name: "IX_AspNetUserLogins_UserId",
                table: "AspNetUserLogins",
                column: "UserId");

            // RoleId needs its own index, while UserId is already covered because it leads the
            // primary key.
            migrationBuilder.CreateIndex(
                name: "IX_AspNetUserRoles_RoleId",
                table: "AspNetUserRoles",
                column: "RoleId");

            // Not unique: as far as the database is concerned, two users may share a normalized
            // email.
            migrationBuilder.CreateIndex(
                name: "EmailIndex",
                table: "AspNetUsers",
                column: "NormalizedEmail");

            // Unique among non-null values: two user names with the same normalized text cannot
            // both be stored, while any number of rows may have none.
            migrationBuilder.CreateIndex(
                name: "UserNameIndex",
                table: "AspNetUsers",
                column: "NormalizedUserName",
                unique: true,
                filter: "[NormalizedUserName] IS NOT NULL");

            // A client id can belong to only one application; applications with no client id are
            // not limited by it.
            migrationBuilder.CreateIndex(
                name: "IX_OpenIddictApplications_ClientId",
                table: "OpenIddictApplications",
                column: "ClientId",
                unique: true,
                filter: "[ClientId] IS NOT NULL");

            // Column order matters: lookups by application, or by application and status, can seek
            // on this index, but a search by Subject alone cannot.
            migrationBuilder.CreateIndex(
                name: "IX_OpenIddictAuthorizations_ApplicationId_Status_Subject_Type",
                table: "OpenIddictAuthorizations",
                columns: new[] { "ApplicationId", "Status", "Subject", "Type" });

            // Scope names are unique when present; scopes with no name are not limited.
            migrationBuilder.CreateIndex(
                name: "IX_OpenIddictScopes_Name",
                table: "OpenIddictScopes",
                column: "Name",
                unique: true,
                filter: "[Name] IS NOT NULL");

            // Same column order and lookups as the authorizations index.
            migrationBuilder.CreateIndex(
                name: "IX_OpenIddictTokens_ApplicationId_Status_Subject_Type",
                table: "OpenIddictTokens",
                columns: new[] { "ApplicationId", "Status", "Subject", "Type" });

            // Serves the foreign key to authorizations, which does not lead any other index.
            migrationBuilder.CreateIndex(
                name: "IX_OpenIddictTokens_AuthorizationId",
                table: "OpenIddictTokens",
                column: "AuthorizationId");

            // Reference ids are unique when present, so a reference id identifies at most one
            // token.
            migrationBuilder.CreateIndex(
                name: "IX_OpenIddictTokens_ReferenceId",
                table: "OpenIddictTokens",
                column: "ReferenceId",
                unique: true,
                filter: "[ReferenceId] IS NOT NULL");

            // The export reads this row without a check, so every database starts with it.
            migrationBuilder.InsertData(
                table: "AppSettings",
                columns: new[] { "Id", "EmailProvider" },
                columnTypes: new[] { "nvarchar(450)", "int" },
                values: new object[] { "1", 0 });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping AppSettings also removes the seeded row; the tables with no foreign keys
            // either way can go in any order.
            migrationBuilder.DropTable(
                name: "AppSettings");

            // Dependent tables go before the tables they reference; dropping AspNetRoles or
            // AspNetUsers first would fail on these foreign keys.
            migrationBuilder.DropTable(
                name: "AspNetRoleClaims");

            migrationBuilder.DropTable(
                name: "AspNetUserClaims");

            migrationBuilder.DropTable(
                name: "AspNetUserLogins");

            migrationBuilder.DropTable(
                name: "AspNetUserRoles");

            migrationBuilder.DropTable(
                name: "AspNetUserTokens");

            // Departments through WsFedRelyingParties have no foreign keys, so their place in this
            // order does not matter.
            migrationBuilder.DropTable(
                name: "Departments");

            migrationBuilder.DropTable(
                name: "DomainSettings");

            migrationBuilder.DropTable(
                name: "EmployeeDomains");

            migrationBuilder.DropTable(
                name: "Fido2StoredCredentials");

            migrationBuilder.DropTable(
                name: "OpenIddictScopes");

            // Tokens are dropped before the authorizations and applications they reference.
            migrationBuilder.DropTable(
                name: "OpenIddictTokens");

            migrationBuilder.DropTable(
                name: "Positions");

            migrationBuilder.DropTable(
                name: "SamlRelyingParties");

            migrationBuilder.DropTable(
                name: "SoftwareVaults");

            migrationBuilder.DropTable(
                name: "Workstations");

            migrationBuilder.DropTable(
                name: "WsFedRelyingParties");

            // Only now, with claims, logins, role links and tokens gone, can the roles and users
            // tables be dropped.
            migrationBuilder.DropTable(
                name: "AspNetRoles");

            migrationBuilder.DropTable(
                name: "AspNetUsers");

            // Authorizations go after tokens, which referenced them.
            migrationBuilder.DropTable(
                name: "OpenIddictAuthorizations");

            // Applications go last, since authorizations and tokens both referenced them.
            migrationBuilder.DropTable(
                name: "OpenIddictApplications");
        }
    }
}
