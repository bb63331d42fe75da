namespace WELBELIX.Web.Modules.HESv4Migration.Models;

/// <summary>The export holds no authorizations yet: its list stays empty.</summary>
public class MigrationOidcAuthorization
{
}
