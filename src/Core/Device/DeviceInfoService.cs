using Microsoft.Maui.Devices;

namespace Logbook.MAUI.Core.Device;

/// <summary>
/// The width is in device-independent units, so 375 means the same on every screen density.
/// </summary>
public class DeviceInfoService : IDeviceInfoService
{
    private readonly IDeviceInfo _deviceInfo;
    private readonly IDeviceDisplay _deviceDisplay;

    public DeviceInfoService(IDeviceInfo deviceInfo, IDeviceDisplay deviceDisplay)
    {
        _deviceInfo = deviceInfo;
        _deviceDisplay = deviceDisplay;
    }

    public string GetOperatingSystem() => _deviceInfo.Platform.ToString();

    public string GetVersion() => _deviceInfo.VersionString;

    public double GetWidth()
    {
        var display = _deviceDisplay.MainDisplayInfo;
        return display.Width / display.Density;
    }
}
