using Logbook.MAUI.Core.Device;
using Logbook.MAUI.Droid.Background;

namespace Logbook.MAUI.Droid.Services;

/// <summary>
/// Starts and stops BackgroundLocationService, which keeps the timed trip alive while the app is
/// in the background.
/// </summary>
public class LocationServiceDroid : ILocationService
{
    public void StartTracking() => SyncHelper.EnsureLocationServicePollingEnabled();

    public void StopTracking() => SyncHelper.EnsureLocationServicePollingDisabled();
}
