/*
 * Form fields for editing an OIDC application: its name, which flows are on, one redirect and one
 * post-logout redirect address, and PKCE. Only Name is required, so null, empty or whitespace-only
 * names fail validation; the addresses pass with any text.
 */
using System.ComponentModel.DataAnnotations;
using WELBELIX.Core.Resources;

namespace WELBELIX.Core.Models.OIDC;

public class OidcApplicationUpdateModel
{
    [Required]
    [Display(Name = nameof(Resource.Display_Name), ResourceType = typeof(Resource))]
    public string? Name { get; set; }
    public bool AuthorizationCodeFlow { get; set; }
    public bool RefreshTokenFlow { get; set; }
    public bool ImplicitFlow { get; set; }
    [Display(Name = nameof(Resource.Display_RedirectUri), ResourceType = typeof(Resource))]
    public string? RedirectUri { get; set; }
    [Display(Name = nameof(Resource.Display_PostLogoutRedirectUri), ResourceType = typeof(Resource))]
    public string? PostLogoutRedirectUri { get; set; }
    public bool RequirePKCE { get; set; }
}
