/*
 * Reports the device's operating system, its version and a width.
 */
namespace Logbook.MAUI.Core.Device;

public interface IDeviceInfoService
{
    string GetOperatingSystem();
    string GetVersion();
    double GetWidth();
}
