// Stand-ins for the app's Android services (src/Droid) and the platform's alert dialog: each does
// on this host what the phone does, with the screen (Screen) in place of Android's views.
using Logbook.MAUI.Core.Database.Services;
using Logbook.MAUI.Core.Device;
using Logbook.MAUI.Core.Dialog;
using Logbook.MAUI.Core.Essentials;

namespace DeviceHost;

public class HostDatabaseService(string dataFolder, ISecureStorageService secureStorage) : IDatabaseService
{
    public string GetDbPath(string fileName) => Path.Combine(dataFolder, fileName);

    public async Task<string> GetKey()
    {
        var key = await secureStorage.GetAsync("db_access_key");
        if (string.IsNullOrEmpty(key))
        {
            key = Guid.NewGuid().ToString();
            await secureStorage.SetAsync("db_access_key", key);
        }
        return key;
    }
}

public class HostDeviceService(UiThread ui) : IDeviceService
{
    public HttpMessageHandler GetNativeHttpMessageHandler() => new WaitedHandler(ui);
    public Task RunAsBackgroundSafeTaskAsync(Func<Task> function) => function();

    /// <summary>The phone's network; the screen waits for a request in flight as for the app's own work.</summary>
    sealed class WaitedHandler(UiThread ui) : DelegatingHandler(new HttpClientHandler())
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token)
        {
            ui.BeginWork();
            try { return await base.SendAsync(request, token); }
            finally { ui.EndWork(); }
        }
    }
}

public class HostDialogService(Screen screen) : IDialogService
{
    public IDisposable Show(string statusMessage = null) => screen.ShowBusy(statusMessage ?? "Loading...");
}

public class HostActionSheetService(Screen screen) : IActionSheetService
{
    public Task<string> ShowNativeActionSheetAsync(string title, string message, string[] buttonTexts,
        int[] destructiveButtonIndexes, string cancelButtonText) =>
        screen.Ask("action sheet", title, message, [.. buttonTexts, cancelButtonText]);
}

public class HostLocationService(Screen screen) : ILocationService
{
    public void StartTracking() => screen.Notice("(location service started)");
    public void StopTracking() => screen.Notice("(location service stopped)");
}

/// <summary>The platform's alert dialog: it waits for `answer &lt;button&gt;`.</summary>
public class HostAlertService(Screen screen) : IAlertService
{
    public Task ShowAlertAsync(string title, string message, string cancel) => screen.Ask("alert", title, message, [cancel]);

    public async Task<bool> ShowConfirmationAsync(string title, string message, string accept, string cancel) =>
        await screen.Ask("alert", title, message, [accept, cancel]) == accept;

    public void ShowAlert(string title, string message, string cancel) => ShowAlertAsync(title, message, cancel);

    public async void ShowConfirmation(string title, string message, Action<bool> callback, string accept, string cancel) =>
        callback(await ShowConfirmationAsync(title, message, accept, cancel));
}
