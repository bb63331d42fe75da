namespace WELBELIX.Web.Modules.HESv4Migration.Models;

// The export casts the stored numbers to these types and hands them on as they are.

public enum DomainType
{
    ActiveDirectory,
    MicrosoftEntraId
}

public enum LogonMethod
{
}

public enum EmailLogonVerificationType
{
}

public enum PasskeyDisplayType
{
}

public enum EmailProvider
{
}
