using Logbook.MAUI.Features.Trip.Models;
using Newtonsoft.Json;

namespace Logbook.MAUI.Features.Trip.Helpers;

/// <summary>
/// Keeps the timed trip in progress as JSON in the preferences, where it outlives the app process.
/// </summary>
public class TripStateStorage : ITripStateStorage
{
    private const string StateKey = "timed_trip_state";

    private readonly IPreferenceStorage _preferenceStorage;

    public TripStateStorage(IPreferenceStorage preferenceStorage)
    {
        _preferenceStorage = preferenceStorage;
    }

    public void SaveState(TimedTripState state)
        => _preferenceStorage.Set(StateKey, JsonConvert.SerializeObject(state));

    public TimedTripState? LoadState()
    {
        var json = _preferenceStorage.Get(StateKey, null);
        return string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<TimedTripState>(json);
    }

    public void ClearState() => _preferenceStorage.Remove(StateKey);
}
