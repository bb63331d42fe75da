/*
 * Turns the protected fields of a loaded AppSettings into plain text.
 */
using WELBELIX.Core.Entities;

namespace WELBELIX.Core.Interfaces;

public interface IDataProtectionService
{
    Task UnprotectAppSettingsAsync(AppSettings appSettings);
}
