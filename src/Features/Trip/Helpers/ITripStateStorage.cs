/*
 * Declares save, load and clear for TimedTripState. The nullable return of LoadState means callers
 * must handle null.
 */
using Logbook.MAUI.Features.Trip.Models;

namespace Logbook.MAUI.Features.Trip.Helpers;

public interface ITripStateStorage
{
    void SaveState(TimedTripState state);
    TimedTripState? LoadState();
    void ClearState();
}
