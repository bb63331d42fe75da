/*
 * Exported domain configuration that keeps credentials and passwordless settings as raw JSON
 * strings, with typed views on top. Each view is marked JsonIgnore, so only the string columns are
 * serialized. Each getter returns null unless Type matches its domain kind and the string is
 * non-blank; parse errors also yield null. The Entra ID and Active Directory settings share one
 * column, and Type decides which shape is read.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using WELBELIX.Core.Enums;

namespace WELBELIX.Web.Modules.HESv4Migration.Models;


public class MigrationDomainSettings
{
    public string? Id { get; set; }

    public DomainType Type { get; set; }

    public string? Name { get; set; }

    public string? Credentials { get; set; }

    public string? SyncGroupName { get; set; }

    public bool SyncDisabled { get; set; }

    public DomainUserRemovalBehavior UserRemovalBehavior { get; set; }

    public string? WorkstationPasswordlessLogonSettingsJson { get; set; }

    /// <summary>
    /// Yields null for Active Directory rows even when Credentials holds text, so for those rows
    /// the raw string is the only form.
    /// </summary>
    [JsonIgnore]
    public EntraIdCredentials? EntraIdCredentials
    {
        get
        {
            if (Type != DomainType.MicrosoftEntraId || string.IsNullOrWhiteSpace(Credentials))
                return null;
            try
            {
                return JsonSerializer.Deserialize<EntraIdCredentials>(Credentials);
            }
            catch (Exception)
            {
                return null;
            }
        }
        // The setter skips the Type check and overwrites Credentials. Assigning null stores the
        // text "null", which the getter later parses back to null.
        set => Credentials = JsonSerializer.Serialize(value);
    }

    [JsonIgnore]
    public EntraIdWorkstationPasswordlessLogonSettings? EntraIdWorkstationPasswordlessLogonSettings
    {
        get
        {
            if (Type != DomainType.MicrosoftEntraId || string.IsNullOrWhiteSpace(WorkstationPasswordlessLogonSettingsJson))
                return null;
            try
            {
                return JsonSerializer.Deserialize<EntraIdWorkstationPasswordlessLogonSettings>(WorkstationPasswordlessLogonSettingsJson);
            }
            catch (Exception)
            {
                return null;
            }
        }
        set => WorkstationPasswordlessLogonSettingsJson = JsonSerializer.Serialize(value);
    }

    /// <summary>
    /// Reads the same column as the Entra ID view. For an ActiveDirectory row the Entra getter
    /// returns null and this one parses, and the reverse holds for MicrosoftEntraId.
    /// </summary>
    [JsonIgnore]
    public ActiveDirectoryWorkstationPasswordlessLogonSettings? AdWorkstationPasswordlessLogonSettings
    {
        get
        {
            if (Type != DomainType.ActiveDirectory || string.IsNullOrWhiteSpace(WorkstationPasswordlessLogonSettingsJson))
                return null;
            try
            {
                return JsonSerializer.Deserialize<ActiveDirectoryWorkstationPasswordlessLogonSettings>(WorkstationPasswordlessLogonSettingsJson);
            }
            catch (Exception)
            {
                return null;
            }
        }
        set => WorkstationPasswordlessLogonSettingsJson = JsonSerializer.Serialize(value);
    }
}
