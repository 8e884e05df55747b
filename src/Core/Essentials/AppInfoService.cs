using Microsoft.Maui.ApplicationModel;

namespace Logbook.MAUI.Core.Essentials;

/// <summary>
/// Reads the app's version and build from the device.
/// </summary>
public class AppInfoService : IAppInfoService
{
    private readonly IAppInfo _appInfo;

    public AppInfoService(IAppInfo appInfo)
    {
        _appInfo = appInfo;
    }

    public string GetVersion() => _appInfo.VersionString;

    public string GetBuild() => _appInfo.BuildString;
}
