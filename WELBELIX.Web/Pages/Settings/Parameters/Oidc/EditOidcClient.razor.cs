/*
 * Edits an existing OIDC client stored by OpenIddict. On initialization it resolves the
 * application manager from the scoped services and copies the given application details into an
 * update model. On submit it loads the stored Entity Framework Core application entity by id and
 * rewrites its JSON-encoded permission and requirement arrays from the model's flow and PKCE
 * choices. It then writes the name and URIs, saves, and closes the dialog with the refreshed
 * application list. Errors are logged and shown as an error toast, and a failure during
 * initialization also cancels the dialog.
 */
namespace WELBELIX.Web.Pages.Settings.Parameters.Oidc
{
    using System.Text.Json;
    using WELBELIX.Core.Enums;
    using WELBELIX.Core.Models.OIDC;
    using WELBELIX.Web.Extensions;
    using WELBELIX.Web.Resources;
    using Microsoft.AspNetCore.Components;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Logging;
    using OpenIddict.Abstractions;

    public partial class EditOidcClient
    {
        /// <summary>
        /// Not injected: it is assigned from ScopedServices in OnInitializedAsync, so SubmitAsync
        /// relies on that step having succeeded.
        /// </summary>
        public IOpenIddictApplicationManager OpenIddictApplicationManager { get; set; }

        [Inject]
        public ILogger<EditOidcClient> Logger { get; set; }

        [Parameter]
        public OidcApplicationDetailsModel Application { get; set; }

        public OidcApplicationUpdateModel Model { get; set; }

        public Web.Components.Button? Btn { get; set; }

        /// <summary>
        /// True when neither the authorization code flow nor the implicit flow is chosen;
        /// SubmitAsync then refuses to save applications of kind "spa".
        /// </summary>
        public bool GrantTypesIsRequired => !Model.AuthorizationCodeFlow && !Model.ImplicitFlow;

        protected override async Task OnInitializedAsync()
        {
            try
            {
                OpenIddictApplicationManager = ScopedServices.GetRequiredService<IOpenIddictApplicationManager>();

                // Only the first redirect and post-logout URI are carried over, and saving
                // replaces the stored lists with single-element arrays, so further URIs are not
                // kept.
                Model = new OidcApplicationUpdateModel
                {
                    Name = this.Application.Name,
                    AuthorizationCodeFlow = this.Application.AuthorizationCodeFlow,
                    RefreshTokenFlow = this.Application.RefreshTokenFlow,
                    ImplicitFlow = this.Application.ImplicitFlow,
                    RedirectUri = this.Application.RedirectUris?.FirstOrDefault(),
                    PostLogoutRedirectUri = this.Application.PostLogoutRedirectUris?.FirstOrDefault(),
                    RequirePKCE = this.Application.RequirePKCE,
                };

                // Reached only once the model is built; any exception above skips it.
                SetInitialized();
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.Message);
                await ToastService.ShowToastAsync(ex.Message, ToastType.Error);
                // Closes the dialog as cancelled, since the form has no usable model to edit.
                await this.ModalDialogCancel();
            }
        }

        private async Task SubmitAsync()
        {
            try
            {
                // Returns without a toast or save; applications of any other kind may be saved
                // with no flow selected.
                if (this.Application.Kind == "spa" && GrantTypesIsRequired)
                {
                    return;
                }

                await Btn.SpinAsync(async () =>
                {
                    // The cast exposes the raw JSON string columns edited below; if the manager
                    // returns another entity type, the cast yields null and the same not-found
                    // exception is raised.
                    var client = await OpenIddictApplicationManager.FindByIdAsync(this.Application.Id) as
                        OpenIddict.EntityFrameworkCore.Models.OpenIddictEntityFrameworkCoreApplication;

                    if (client == null)
                    {
                        throw new Exception("Client not found.");
                    }

                    // A null column is read as an empty array so the permission rules can still
                    // add entries.
                    var permissions = JsonSerializer.Deserialize<List<string>>(client.Permissions ?? "[]")!;

                    ApplyFlowPermissions(permissions, Model);

                    var requirements = JsonSerializer.Deserialize<List<string>>(client.Requirements ?? "[]")!;

                    AddOrRemoveElement(requirements, OpenIddictConstants.Requirements.Features.ProofKeyForCodeExchange, Model.RequirePKCE);

                    client.DisplayName = Model.Name;
                    // A null URI in the model clears the column instead of storing an empty array.
                    client.RedirectUris = Model.RedirectUri != null ? JsonSerializer.Serialize(new List<string> { Model.RedirectUri }) : null;
                    client.PostLogoutRedirectUris = Model.PostLogoutRedirectUri != null ? JsonSerializer.Serialize(new List<string> { Model.PostLogoutRedirectUri }) : null;
                    // Empty permission or requirement lists are stored as null rather than "[]".
                    client.Permissions = permissions.Count > 0 ? JsonSerializer.Serialize(permissions) : null;
                    client.Requirements = requirements.Count > 0 ? JsonSerializer.Serialize(requirements) : null;

                    await OpenIddictApplicationManager.UpdateAsync(client);

                    // The full list is read again after the update and handed to the dialog's
                    // caller so it can show the saved state.
                    var apps = await OpenIddictApplicationManager.ListAsync().ToListAsync();

                    await ToastService.ShowToastAsync(Resource.Parameters_EditOidcClient_Toast);
                    await ModalDialogClose(apps);
                });
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.Message);
                await ToastService.ShowToastAsync(ex.Message, ToastType.Error);
            }
        }

        /// <summary>
        /// Sets the grant and response type permissions of the chosen flows. A new application
        /// gets its permissions by the same rules.
        /// </summary>
        public static void ApplyFlowPermissions(List<string> permissions, OidcApplicationUpdateModel model)
        {
            // Remove GrantTypes/ResponseTypes
            var grantTypesToRemove = new[]
            {
                OpenIddictConstants.Permissions.GrantTypes.AuthorizationCode,
                OpenIddictConstants.Permissions.GrantTypes.Implicit,
                OpenIddictConstants.Permissions.ResponseTypes.CodeIdToken,
                OpenIddictConstants.Permissions.ResponseTypes.CodeIdTokenToken,
                OpenIddictConstants.Permissions.ResponseTypes.CodeToken,
                OpenIddictConstants.Permissions.ResponseTypes.Code,
                OpenIddictConstants.Permissions.ResponseTypes.IdToken,
                OpenIddictConstants.Permissions.ResponseTypes.IdTokenToken,
                OpenIddictConstants.Permissions.ResponseTypes.Token,
            };

            // Every flow-related grant and response type is removed first, so switching flows
            // leaves no stale entries, while unrelated permissions such as endpoints or scopes
            // stay untouched.
            foreach (var grantType in grantTypesToRemove)
            {
                AddOrRemoveElement(permissions, grantType, false);
            }

            // Add grant types depended on AuthorizationCodeFlow and ImplicitFlow
            if (model.AuthorizationCodeFlow && model.ImplicitFlow)
            {
                // Add all
                var grantAndResponseTypeList = new List<string>
                {
                    OpenIddictConstants.Permissions.GrantTypes.AuthorizationCode,
                    OpenIddictConstants.Permissions.GrantTypes.Implicit,
                    OpenIddictConstants.Permissions.ResponseTypes.CodeIdToken,
                    OpenIddictConstants.Permissions.ResponseTypes.CodeIdTokenToken,
                    OpenIddictConstants.Permissions.ResponseTypes.CodeToken,
                };

                // With both flows chosen, the code and implicit grants are added with the code
                // id_token, code id_token token and code token response types; the plain code,
                // id_token, id_token token and token response types stay removed.
                foreach (var gr in grantAndResponseTypeList)
                {
                    AddOrRemoveElement(permissions, gr, true);
                }
            }
            else if (model.AuthorizationCodeFlow)
            {
                // Add only AuthorizationCode specific grant types
                var grantAndResponseTypeList = new List<string>
                {
                    OpenIddictConstants.Permissions.GrantTypes.AuthorizationCode,
                    OpenIddictConstants.Permissions.ResponseTypes.Code,
                };

                foreach (var gr in grantAndResponseTypeList)
                {
                    AddOrRemoveElement(permissions, gr, true);
                }
            }
            else if (model.ImplicitFlow)
            {
                // Add only Implicit specific grant types
                var grantAndResponseTypeList = new List<string>
                {
                    OpenIddictConstants.Permissions.GrantTypes.Implicit,
                    OpenIddictConstants.Permissions.ResponseTypes.IdToken,
                    OpenIddictConstants.Permissions.ResponseTypes.IdTokenToken,
                    OpenIddictConstants.Permissions.ResponseTypes.Token,
                };

                foreach (var gr in grantAndResponseTypeList)
                {
                    AddOrRemoveElement(permissions, gr, true);
                }
            }

            // The refresh token grant is set on its own, so it is added even when neither the code
            // nor the implicit flow is chosen.
            AddOrRemoveElement(permissions, OpenIddictConstants.Permissions.GrantTypes.RefreshToken, model.RefreshTokenFlow);
        }

        /// <summary>
        /// Adding skips an element that is already present, so repeated calls create no duplicates.
        /// List.Remove deletes only the first match, and removing a missing element leaves the list
        /// unchanged.
        /// </summary>
        private static void AddOrRemoveElement(List<string> list, string element, bool shouldAdd)
        {
            if (shouldAdd)
            {
                if (!list.Contains(element))
                {
                    list.Add(element);
                }
            }
            else
            {
                list.Remove(element);
            }
        }
    }
}
