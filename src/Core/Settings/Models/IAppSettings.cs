/*
 * Read-only settings: environment name, API base URI and per-platform service secrets.
 */
namespace Logbook.MAUI.Core.Settings.Models;

public interface IAppSettings
{
    string Environment { get;  }
    string ApiBaseUri { get; }
    string AppCenterSecretiOS { get; }
    string AppCenterSecretDroid { get; }
}
