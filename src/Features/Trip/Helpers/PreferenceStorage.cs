using Microsoft.Maui.Storage;

namespace Logbook.MAUI.Features.Trip.Helpers;

/// <summary>
/// String values kept in the device preferences, so they survive an app restart.
/// </summary>
public class PreferenceStorage : IPreferenceStorage
{
    private readonly IPreferences _preferences;

    public PreferenceStorage(IPreferences preferences)
    {
        _preferences = preferences;
    }

    public void Set(string key, string value) => _preferences.Set(key, value);

    public string Get(string key, string defaultValue) => _preferences.Get(key, defaultValue);

    public void Remove(string key) => _preferences.Remove(key);
}
