namespace WELBELIX.Core.Models.OIDC;

public class OidcApplicationDetailsModel
{
    public string? Id { get; set; }
    public string? Kind { get; set; }
    public string? Name { get; set; }
    public string? ClientId { get; set; }
    /// <summary>Only set right after a new secret was made: the stored one is hashed.</summary>
    public string? ClientSecret { get; set; }
    public bool AuthorizationCodeFlow { get; set; }
    public bool RefreshTokenFlow { get; set; }
    public bool ImplicitFlow { get; set; }
    public string[]? RedirectUris { get; set; }
    public string[]? PostLogoutRedirectUris { get; set; }
    public bool RequirePKCE { get; set; }
    public string? Properties { get; set; }
}
