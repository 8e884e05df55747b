/*
 * Exposes the app's version string and its build string separately.
 */
namespace Logbook.MAUI.Core.Essentials;

public interface IAppInfoService
{
    string GetVersion();
    string GetBuild();
}
