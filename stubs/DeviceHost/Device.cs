// Stand-in for the Android device: builds the app through MauiProgram with this host's stand-ins
// in place of the platform's, creates its window and sends the life-cycle calls Android sends.
using Logbook.MAUI;
using Logbook.MAUI.Core.Database.Services;
using Logbook.MAUI.Core.Device;
using Logbook.MAUI.Core.Dialog;
using Logbook.MAUI.Core.Essentials;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Animations;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace DeviceHost;

public sealed class Device : IDisposable
{
    public UiThread Ui { get; } = new();
    public Screen Screen { get; } = new();
    public HostConnectivity Connectivity { get; } = new();
    public HostLocation Location { get; } = new();
    public MauiApp MauiApp { get; private set; }
    public Window Window { get; private set; }
    public string DataFolder { get; }

    public Device(string dataFolder) => DataFolder = Directory.CreateDirectory(dataFolder).FullName;

    /// <summary>Starts the app as Android does when the user opens it.</summary>
    public void Start(Action<IServiceCollection> moreServices = null)
    {
        DispatcherProvider.SetCurrent(Ui);
        Ui.Invoke(() =>
        {
            var preferences = new JsonFileStore(Path.Combine(DataFolder, "preferences.json"));
            var secure = new JsonFileStore(Path.Combine(DataFolder, "securestorage.json"));
            var files = new HostFileSystem(DataFolder);
            var device = new HostDeviceInfo();
            MauiApp = MauiProgram.CreateMauiApp(services =>
            {
                services.AddSingleton<IPreferences>(new HostPreferences(preferences));
                services.AddSingleton<ISecureStorage>(new HostSecureStorage(secure));
                services.AddSingleton<IConnectivity>(Connectivity);
                services.AddSingleton<IGeolocation>(Location);
                services.AddSingleton<IGeocoding>(Location);
                services.AddSingleton<IAppInfo>(new HostAppInfo());
                services.AddSingleton<IDeviceInfo>(device);
                services.AddSingleton<IDeviceDisplay>(device);
                services.AddSingleton<IFileSystem>(files);
                services.AddSingleton<IDatabaseService>(p => new HostDatabaseService(DataFolder, p.GetRequiredService<ISecureStorageService>()));
                services.AddSingleton<IDeviceService>(new HostDeviceService(Ui));
                services.AddSingleton<IDialogService>(new HostDialogService(Screen));
                services.AddSingleton<IActionSheetService>(new HostActionSheetService(Screen));
                services.AddSingleton<ILocationService>(new HostLocationService(Screen));
                services.AddSingleton<IAlertService>(new HostAlertService(Screen));
                services.AddSingleton<IAnimationManager>(new AnimationManager(new UiTicker(Ui)));
                moreServices?.Invoke(services);
            });

            var context = new MauiContext(MauiApp.Services);
            var application = MauiApp.Services.GetRequiredService<IApplication>();
            var applicationHandler = new HostHandler<IApplication>();
            applicationHandler.SetMauiContext(context);
            ((Application)application).Handler = applicationHandler;
            Window = (Window)application.CreateWindow(new ActivationState(context));
            var handler = new HostHandler<IWindow>();
            handler.SetMauiContext(context);
            Window.Handler = handler;
            Screen.Window = () => Window;
            ((IWindow)Window).Created();
            ((IWindow)Window).Activated();
            ((IWindow)Window).Resumed();
        });
        Ui.WaitIdle();
        Present();
    }

    /// <summary>
    /// Shows the Shell's current content as Android's Shell renderer does: its page is built when
    /// its section is displayed.
    /// </summary>
    void Present()
    {
        for (var i = 0; i < 5; i++)
        {
            var created = Ui.Invoke(() =>
            {
                if (Window?.Page is not Shell { CurrentItem.CurrentItem.CurrentItem: IShellContentController content } || content.Page != null)
                    return false;
                content.GetOrCreateContent();
                return true;
            });
            if (!created) return;
            Ui.WaitIdle();
        }
    }

    /// <summary>Runs one screen command on the UI thread, waits for the app to settle and returns the screen.</summary>
    public string Do(string command)
    {
        var parts = command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        var verb = parts.ElementAtOrDefault(0)?.ToLowerInvariant();
        var rest = parts.ElementAtOrDefault(1) ?? "";
        string error = null;
        Ui.Invoke(() =>
        {
            Screen.Render();
            // A dialog on screen takes every touch until it is answered, as on a phone.
            if (Screen.HasQuestion && verb is "tap" or "type" or "back" or "flyout" or "menu")
            {
                error = "answer the dialog first";
                return;
            }
            // The menu opens only where the page lets the Shell show it (no modal page on top).
            if (verb is "flyout" or "menu" && (Window.Page.Navigation.ModalStack.Count > 0
                    || ((IFlyoutView)Window.Page).FlyoutBehavior == FlyoutBehavior.Disabled))
            {
                error = "no menu on this page";
                return;
            }
            switch (verb)
            {
                case "tap": error = Screen.TapOn(rest); break;
                case "type":
                    var args = rest.Split(' ', 2);
                    error = Screen.TypeInto(args[0], args.ElementAtOrDefault(1) ?? "");
                    break;
                case "answer": error = Screen.Answer(rest) ? null : $"no such answer: {rest}"; break;
                case "back": Back(); break;
                case "flyout": ((Shell)Window.Page).FlyoutIsPresented = true; break;
                case "close": ((Shell)Window.Page).FlyoutIsPresented = false; break;
                case "menu":
                    ((Shell)Window.Page).FlyoutIsPresented = true;
                    Screen.Render();
                    error = Screen.TapOn(rest);
                    break;
                case "network": Connectivity.Online = rest.Trim() != "off"; break;
                case "gps":
                    if (HostLocation.Places.TryGetValue(rest.Trim(), out var place)) Location.Position = place;
                    else error = "places: " + string.Join(" | ", HostLocation.Places.Keys);
                    break;
                case "wait": break;
                case "show": case null: break;
                default: error = "commands: tap <n|text> | type <n|field> <text> | back | flyout | close | menu <title> | answer <button> | network on|off | gps <place> | wait <seconds> | show | quit"; break;
            }
        });
        if (verb == "wait" && double.TryParse(rest, out var seconds))
            Thread.Sleep(TimeSpan.FromSeconds(seconds));
        Ui.WaitIdle();
        Present();
        // Android's drawer closes and stays locked while the page's flyout is disabled (a TabBar's pages).
        Ui.Invoke(() =>
        {
            if (Window?.Page is Shell { FlyoutIsPresented: true } shell && ((IFlyoutView)shell).FlyoutBehavior == FlyoutBehavior.Disabled)
                shell.FlyoutIsPresented = false;
        });
        // A second quiet spell also lets the app's database work, which runs off the UI thread and
        // is not counted as busy, land before the screen is read.
        Ui.WaitIdle();
        var screen = Ui.Invoke(Screen.Render);
        return error == null ? screen : $"({error})\n{screen}";
    }

    void Back()
    {
        var popup = Mopups.Services.MopupService.Instance.PopupStack.LastOrDefault();
        if (popup != null)
        {
            if (!popup.SendBackButtonPressed())
                Mopups.Services.MopupService.Instance.PopAsync();
            return;
        }
        ((IWindow)Window).BackButtonClicked();
    }

    /// <summary>Sends the app to the background as Android does when the user leaves it.</summary>
    public void Dispose()
    {
        if (Window == null) return;
        Ui.Invoke(() =>
        {
            ((IWindow)Window).Deactivated();
            ((IWindow)Window).Stopped();
            ((IWindow)Window).Destroying();
        });
        Ui.WaitIdle(100, 3000);
        (MauiApp as IDisposable)?.Dispose();
        Window = null;
    }

    /// <summary>The screen's frame clock: animation frames run on the UI thread.</summary>
    sealed class UiTicker(UiThread ui) : Ticker
    {
        IDispatcherTimer _timer;
        public override bool IsRunning => _timer?.IsRunning == true;

        public override void Start()
        {
            _timer ??= ui.CreateTimer();
            _timer.Interval = TimeSpan.FromMilliseconds(1000.0 / MaxFps);
            _timer.Tick += (_, _) => Fire?.Invoke();
            _timer.Start();
        }

        public override void Stop() => _timer?.Stop();
    }

    /// <summary>
    /// The application's and the window's handlers carry the MauiContext, through which Shell
    /// builds its pages and animations find their clock.
    /// </summary>
    sealed class HostHandler<T>() : ElementHandler<T, object>(ElementMapper) where T : class, IElement
    {
        protected override object CreatePlatformElement() => new();
    }
}
