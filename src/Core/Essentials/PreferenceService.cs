/*
 * Keeps each setting as a device preference under its property's name, so renaming a property
 * makes reads return the default. Each getter gives a default for a key that was never set: false,
 * an empty string, 0 or DateTime.MinValue. Nothing is cached: every get and set goes straight to
 * IPreferences, so changes are kept at once.
 */
using Microsoft.Maui.Storage;

namespace Logbook.MAUI.Core.Essentials;

/// <summary>
/// Keeps the app's settings in the device preferences, each under its property name.
/// </summary>
public class PreferenceService : IPreferenceService
{
    private readonly IPreferences _preferences;

    public PreferenceService(IPreferences preferences)
    {
        _preferences = preferences;
    }

    public bool RememberUser
    {
        get => _preferences.Get(nameof(RememberUser), false);
        set => _preferences.Set(nameof(RememberUser), value);
    }

    public string UserName
    {
        get => _preferences.Get(nameof(UserName), string.Empty);
        set => _preferences.Set(nameof(UserName), value);
    }

    public string DriverName
    {
        get => _preferences.Get(nameof(DriverName), string.Empty);
        set => _preferences.Set(nameof(DriverName), value);
    }

    public string EmailAddress
    {
        get => _preferences.Get(nameof(EmailAddress), string.Empty);
        set => _preferences.Set(nameof(EmailAddress), value);
    }

    public string StatusText
    {
        get => _preferences.Get(nameof(StatusText), string.Empty);
        set => _preferences.Set(nameof(StatusText), value);
    }

    /// <summary>
    /// This is a string, not a bool; it is empty until something is stored.
    /// </summary>
    public string UsedAppBefore
    {
        get => _preferences.Get(nameof(UsedAppBefore), string.Empty);
        set => _preferences.Set(nameof(UsedAppBefore), value);
    }

    public bool ResyncRequired
    {
        get => _preferences.Get(nameof(ResyncRequired), false);
        set => _preferences.Set(nameof(ResyncRequired), value);
    }

    /// <summary>
    /// DateTime.MinValue until the first sync.
    /// </summary>
    public DateTime LastSyncDate
    {
        get => _preferences.Get(nameof(LastSyncDate), DateTime.MinValue);
        set => _preferences.Set(nameof(LastSyncDate), value);
    }

    public bool UseOdometerInput
    {
        get => _preferences.Get(nameof(UseOdometerInput), false);
        set => _preferences.Set(nameof(UseOdometerInput), value);
    }

    public int SubmitLogbookReminder
    {
        get => _preferences.Get(nameof(SubmitLogbookReminder), 0);
        set => _preferences.Set(nameof(SubmitLogbookReminder), value);
    }

    public bool VisitedDashboardBefore
    {
        get => _preferences.Get(nameof(VisitedDashboardBefore), false);
        set => _preferences.Set(nameof(VisitedDashboardBefore), value);
    }

    /// <summary>
    /// This is a preference, separate from the "user_id" value in secure storage.
    /// </summary>
    public string CurrentUserID
    {
        get => _preferences.Get(nameof(CurrentUserID), string.Empty);
        set => _preferences.Set(nameof(CurrentUserID), value);
    }

    /// <summary>
    /// This is separate from the "server_key" value in secure storage, which is the one
    /// LogbookApiHandler sends as the X-K header.
    /// </summary>
    public string ServerKey
    {
        get => _preferences.Get(nameof(ServerKey), string.Empty);
        set => _preferences.Set(nameof(ServerKey), value);
    }

    /// <summary>
    /// This is separate from the "db_access_key" value in secure storage.
    /// </summary>
    public string DbAccessCode
    {
        get => _preferences.Get(nameof(DbAccessCode), string.Empty);
        set => _preferences.Set(nameof(DbAccessCode), value);
    }

    /// <summary>
    /// Stays false until set, so location use starts without consent.
    /// </summary>
    public bool HasUserConsentedToLocation
    {
        get => _preferences.Get(nameof(HasUserConsentedToLocation), false);
        set => _preferences.Set(nameof(HasUserConsentedToLocation), value);
    }
}
