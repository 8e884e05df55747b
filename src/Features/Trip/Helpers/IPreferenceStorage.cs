/*
 * Declares a string key-value store: set, remove, and get with a caller-supplied default.
 */
namespace Logbook.MAUI.Features.Trip.Helpers;

public interface IPreferenceStorage
{
    void Set(string key, string value);
    string Get(string key, string defaultValue);
    void Remove(string key);
}
