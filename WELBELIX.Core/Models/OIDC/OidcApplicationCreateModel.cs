namespace WELBELIX.Core.Models.OIDC;

/// <summary>The fields that EditOidcClient updates, and what is set once at creation.</summary>
public class OidcApplicationCreateModel : OidcApplicationUpdateModel
{
    public string? Kind { get; set; }
    public string? ClientId { get; set; }
    public bool IsPublic { get; set; }
    public bool IsNative { get; set; }
    /// <summary>JSON of the kind's own settings, such as the Entra EAM settings.</summary>
    public string? Properties { get; set; }
}
