namespace WELBELIX.Core.Enums;

/// <summary>Stored as a number and handed on by the export as it is.</summary>
public enum DomainUserRemovalBehavior
{
}
