/*
 * Admin-only page that builds migration data through HESv4MigrationService, shows how many records
 * of each kind it holds, and downloads it as a JSON file. "Make File" must run before "Download
 * File" has anything to save, because both work on the shared MigrationData property that only the
 * first replaces. Failures in either action show an error toast instead of escaping the page.
 */
using WELBELIX.Core.Enums;
using WELBELIX.Web.Components;
using WELBELIX.Web.Modules.HESv4Migration.Models;
using WELBELIX.Web.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace WELBELIX.Web.Modules.HESv4Migration.Components
{
    /// <summary>
    /// Only users in the Administrator role can reach this route.
    /// </summary>
    [Authorize(Roles = "Administrator")]
    [Layout(typeof(MainLayout))]
    [Route("/migration")]
    public class MigrationPage : WELBELIXPageBase
    {
        [Inject] HESv4MigrationService? MigrationService { get; set; }
        [Inject] IJSRuntime? JSRuntime { get; set; }

        /// <summary>
        /// Starts as an empty object so the summary can render before any data is built.
        /// </summary>
        public MigrationData MigrationData { get; set; } = new MigrationData();

        protected override async Task OnInitializedAsync()
        {
            // A breadcrumb failure is swallowed so the page still loads.
            try
            {
                await this.BreadcrumbsService.SetMigration();
            }
            catch (Exception)
            {
            }
        }

        private async Task CreateDataAsync()
        {
            try
            {
                // On failure the earlier MigrationData is kept and only a toast appears.
                MigrationData = await MigrationService.GetMigrationJsonAsync();
            }
            catch (Exception ex)
            {
                await ToastService.ShowToastAsync($"Error generating migration data: {ex.Message}", ToastType.Error);
            }
        }

        private async Task DownloadDataAsync()
        {
            try
            {
                var options = new JsonSerializerOptions { WriteIndented = true };
                var json = JsonSerializer.Serialize(MigrationData, options);
                // The indented JSON is turned into UTF-8 bytes and Base64 before it is handed to
                // the browser's saveAsFile function along with the file name.
                await this.JSRuntime.InvokeVoidAsync("saveAsFile", "welbelix3_to_welbelix4_migration.json", Convert.ToBase64String(Encoding.UTF8.GetBytes(json)));
            }
            catch (Exception ex)
            {
                await this.ToastService.ShowToastAsync($"Error: {ex.Message}", ToastType.Error);
            }
        }

        /// <summary>
        /// Each row pairs a label with a count; e-mail settings show "Yes" or "No" depending on
        /// whether settings JSON is present.
        /// </summary>
        private (string Label, object Value)[] GetSummaryRows()
        {
            return new (string Label, object Value)[]
            {
                ("Users: ", MigrationData.Users.Count),
                ("User Tokens: ", MigrationData.UserTokens.Count),
                ("Roles: ", MigrationData.Roles.Count),
                ("User Roles: ", MigrationData.UserRoles.Count),
                ("Positions: ", MigrationData.Positions.Count),
                ("Departments: ", MigrationData.Departments.Count),
                ("Domain Settings: ", MigrationData.DomainSettings.Count),
                ("User Domain Pair: ", MigrationData.UserDomains.Count),
                ("Fido2 Credentials: ", MigrationData.Fido2Credentials.Count),
                ("Oidc Apps: ", MigrationData.OidcApps.Count),
                ("Saml Apps: ", MigrationData.SamlApps.Count),
                ("WsFed Apps: ", MigrationData.WsFedApps.Count),
                ("Workstations: ", MigrationData.Workstations.Count),
                ("Valvavan Authenticators: ", MigrationData.SoftwareVaults.Count),
                ("Email Settings: ", MigrationData.EmailSettings?.SettingsJson != null ? "Yes" : "No")
            };
        }

        /// <summary>
        /// The render tree is built by hand, so each sequence number stays a fixed constant that
        /// Blazor uses to match elements between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h5 class=\"mb-3\">Migration to WELBELIX 4</h5>\n");

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "mb-2");

            builder.OpenComponent<Button>(3);
            builder.AddAttribute(4, "class", "btn btn-primary");
            builder.AddAttribute(5, "Text", "Make File");
            builder.AddAttribute(6, "OnClick", EventCallback.Factory.Create(this, CreateDataAsync));
            builder.CloseComponent();

            builder.AddMarkupContent(7, "\n    ");

            builder.OpenComponent<Button>(8);
            builder.AddAttribute(9, "class", "btn btn-primary");
            builder.AddAttribute(10, "Text", "Download File");
            builder.AddAttribute(11, "OnClick", EventCallback.Factory.Create(this, DownloadDataAsync));
            // The download button is disabled while the user list is empty, such as a freshly
            // built result with no users.
            builder.AddAttribute(12, "IsDisabled", MigrationData?.Users?.Count == 0);
            builder.CloseComponent();

            builder.CloseElement();

            builder.AddMarkupContent(13, "\n");

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "d-flex w-100");
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "card w-100");
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "card-body d-flex flex-column");
            builder.AddMarkupContent(20, "<span class=\"fw-bold mb-2\">Data to transfer</span>");

            foreach (var row in GetSummaryRows())
            {
                // Sequence numbers 21 to 24 repeat on every loop pass, which is how Blazor expects
                // loop content to be numbered.
                builder.AddMarkupContent(21, "\n            ");
                builder.OpenElement(22, "span");
                builder.AddContent(23, row.Label);
                builder.AddContent(24, row.Value);
                builder.CloseElement();
            }

            // These close the card body, the card and the outer flex container, in that order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
