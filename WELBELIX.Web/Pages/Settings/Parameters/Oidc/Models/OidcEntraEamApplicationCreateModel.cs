/*
 * Binds the form that creates an Entra EAM OIDC application, which needs a name, a tenant id and
 * an application id.
 */
using System.ComponentModel.DataAnnotations;
using WELBELIX.Core.Resources;

namespace WELBELIX.Web.Pages.Settings.Parameters.Oidc.Models;

public class OidcEntraEamApplicationCreateModel
{
    /// <summary>
    /// Each field is required, and its label comes from the resource string named in its Display
    /// attribute.
    /// </summary>
    [Required]
    [Display(Name = nameof(Resource.Display_Name), ResourceType = typeof(Resource))]
    public string? Name { get; set; }

    [Required]
    [Display(Name = nameof(Resource.Display_TenantId), ResourceType = typeof(Resource))]
    public string? TenantId { get; set; }

    [Required]
    [Display(Name = nameof(Resource.Display_ApplicationId), ResourceType = typeof(Resource))]
    public string? ApplicationId { get; set; }
}
