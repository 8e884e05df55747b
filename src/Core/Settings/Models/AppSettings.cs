using System.Text.Json;

namespace Logbook.MAUI.Core.Settings.Models;

/// <summary>
/// Values read from appsettings.json, embedded in the app's assembly.
/// </summary>
public class AppSettings : IAppSettings
{
    public string Environment { get; set; }
    public string ApiBaseUri { get; set; }
    public string AppCenterSecretiOS { get; set; }
    public string AppCenterSecretDroid { get; set; }

    public static AppSettings Load()
        => JsonSerializer.Deserialize<AppSettings>(
            typeof(AppSettings).Assembly.GetManifestResourceStream("Logbook.MAUI.appsettings.json"));
}
