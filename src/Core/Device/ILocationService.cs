/*
 * Switches location tracking on and off for the platform.
 */
namespace Logbook.MAUI.Core.Device;

public interface ILocationService
{
    void StartTracking();
    void StopTracking();
}
