/*
 * Unprotects the email settings of an AppSettings object in place, with a protector whose purpose
 * string is "AppSettings".
 */
using Microsoft.AspNetCore.DataProtection;
using WELBELIX.Core.Entities;
using WELBELIX.Core.Interfaces;

namespace WELBELIX.Infrastructure;

public class DataProtectionService : IDataProtectionService
{
    private readonly IDataProtector _appSettingsProtector;

    public DataProtectionService(IDataProtectionProvider provider)
    {
        _appSettingsProtector = provider.CreateProtector(nameof(AppSettings));
    }

    public Task UnprotectAppSettingsAsync(AppSettings appSettings)
    {
        // Null stays null; text not protected under this purpose and key ring makes Unprotect
        // throw, so a second call on the same object fails.
        if (appSettings.EmailSettingsJson != null)
            appSettings.EmailSettingsJson = _appSettingsProtector.Unprotect(appSettings.EmailSettingsJson);

        return Task.CompletedTask;
    }
}
