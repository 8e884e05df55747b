using CommunityToolkit.Maui;
using Logbook.MAUI.Core.Api;
using Logbook.MAUI.Core.Database;
using Logbook.MAUI.Core.Database.Repositories.Common;
using Logbook.MAUI.Core.Database.Repositories.Trip;
using Logbook.MAUI.Core.Device;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.FileSystem;
using Logbook.MAUI.Core.Logging;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Core.Settings.Models;
using Logbook.MAUI.Core.Synchronisation.Services;
using Logbook.MAUI.Core.Timer;
using Logbook.MAUI.Features.Common.Services;
using Logbook.MAUI.Features.Dashboard.Pages;
using Logbook.MAUI.Features.Dashboard.Services;
using Logbook.MAUI.Features.ForgotPassword.Pages;
using Logbook.MAUI.Features.Help.Pages;
using Logbook.MAUI.Features.Login.Pages;
using Logbook.MAUI.Features.Login.Services;
using Logbook.MAUI.Features.Popups.Services;
using Logbook.MAUI.Features.Profile.Pages;
using Logbook.MAUI.Features.Profile.Services;
using Logbook.MAUI.Features.Profile.Views;
using Logbook.MAUI.Features.Register.Pages;
using Logbook.MAUI.Features.Register.Services;
using Logbook.MAUI.Features.StartUp.Pages;
using Logbook.MAUI.Features.Supervisor.Pages;
using Logbook.MAUI.Features.Supervisor.Services;
using Logbook.MAUI.Features.Trip.Helpers;
using Logbook.MAUI.Features.Trip.Pages;
using Logbook.MAUI.Features.Trip.Services;
using Logbook.MAUI.Features.Tutorial.Pages;
using Logbook.MAUI.Features.Vehicle.Pages;
using Logbook.MAUI.Features.Vehicle.Services;
using Logbook.MAUI.Mappings;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using Mopups.Hosting;
using Mopups.Services;
#if ANDROID
using Logbook.MAUI.Core.Database.Services;
using Logbook.MAUI.Core.Dialog;
using Logbook.MAUI.Droid.Handlers;
using Logbook.MAUI.Droid.Services;
using Logbook.MAUI.UI.Controls;
using Logbook.MAUI.UI.Handlers;
#endif

namespace Logbook.MAUI;

public static class MauiProgram
{
    /// <summary>
    /// Builds the app. A host without the platform's services hands them in through
    /// platformServices; they are registered last, so they replace the platform's.
    /// </summary>
    public static MauiApp CreateMauiApp(Action<IServiceCollection> platformServices = null)
    {
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .UseMauiCommunityToolkit()
            .ConfigureMopups()
            .ConfigureFonts(fonts =>
            {
                fonts.AddFont("Roboto-Regular.ttf", UI.Font.FontFamily.FontRegular);
                fonts.AddFont("Roboto-Medium.ttf", UI.Font.FontFamily.FontMedium);
                fonts.AddFont("Roboto-Bold.ttf", UI.Font.FontFamily.FontBold);
                fonts.AddFont("FontAwesome-Regular.otf", UI.Font.FontFamily.FARegular);
                fonts.AddFont("FontAwesome-Solid.otf", UI.Font.FontFamily.FASolid);
                fonts.AddFont("FontAwesome-Thin.otf", UI.Font.FontFamily.FAThin);
                fonts.AddFont("FontAwesome-Light.otf", UI.Font.FontFamily.FALight);
            });

#if ANDROID
        builder.ConfigureMauiHandlers(handlers =>
        {
            handlers.AddHandler<DarkPickerEntry, DarkPickerEntryHandler>();
            handlers.AddHandler<NoKeyboardEntry, NoKeyboardEntryHandler>();
            handlers.AddHandler<OdometerEntry, OdometerEntryHandler>();
        });
        BorderlessEditorHandler.RemoveBorders();
#endif

        var services = builder.Services;

        // Device
        services.AddSingleton(_ => Preferences.Default);
        services.AddSingleton(_ => SecureStorage.Default);
        services.AddSingleton(_ => Connectivity.Current);
        services.AddSingleton(_ => Geolocation.Default);
        services.AddSingleton(_ => Geocoding.Default);
        services.AddSingleton(_ => AppInfo.Current);
        services.AddSingleton(_ => DeviceInfo.Current);
        services.AddSingleton(_ => DeviceDisplay.Current);
        services.AddSingleton(_ => FileSystem.Current);
#if ANDROID
        services.AddSingleton<IDatabaseService, DatabaseServiceDroid>();
        services.AddSingleton<IDeviceService, DeviceServiceDroid>();
        services.AddSingleton<IDialogService, DialogServiceDroid>();
        services.AddSingleton<IActionSheetService, ActionSheetServiceDroid>();
        services.AddSingleton<ILocationService, LocationServiceDroid>();
#endif

        // Core
        services.AddSingleton<IAppSettings>(_ => AppSettings.Load());
        services.AddSingleton<IPreferenceService, PreferenceService>();
        services.AddSingleton<ISecureStorageService, SecureStorageService>();
        services.AddSingleton<IConnectivityService, ConnectivityService>();
        services.AddSingleton<IAlertService, AlertService>();
        services.AddSingleton<IGeoLocationService, GeoLocationService>();
        services.AddSingleton<IAppInfoService, AppInfoService>();
        services.AddSingleton<IFileSystemService, FileSystemService>();
        services.AddSingleton<IDeviceInfoService, DeviceInfoService>();
        services.AddSingleton<INavigationService, NavigationService>();
        services.AddSingleton<ITimerService, TimerService>();
        services.AddSingleton<ILoggingService, LoggingService>();
        services.AddSingleton<IMessengerService, MessengerService>();
        services.AddSingleton(LogbookApiFactory.Create);
        services.AddSingleton<ILogbookDatabase, LogbookDatabase>();
        services.AddSingleton(typeof(IRepository<>), typeof(Repository<>));
        services.AddSingleton(typeof(IDriverDependentRepository<>), typeof(DriverDependentRepository<>));
        services.AddSingleton<IDriverDependentRepository<Core.Database.Models.Trip>, TripRepository>();
        services.AddSingleton<ISyncService, SyncService>();
        services.AddAutoMapper(config => config.AddProfile<MappingProfile>());

        // Features
        services.AddSingleton<ILogbookService, LogbookService>();
        services.AddSingleton<IAuthService, AuthService>();
        services.AddSingleton<IRegisterService, RegisterService>();
        services.AddSingleton<IDashboardService, DashboardService>();
        services.AddSingleton(MopupService.Instance);
        services.AddSingleton<IPopupNavigationService, PopupNavigationService>();
        services.AddSingleton<IProfileService, ProfileService>();
        services.AddSingleton<ISupervisorService, SupervisorService>();
        services.AddTransient<IAddSupervisorService, AddSupervisorService>();
        services.AddSingleton<IVehicleService, VehicleService>();
        services.AddSingleton<IAddVehicleService, AddVehicleService>();
        services.AddSingleton<ITripService, TripService>();
        services.AddSingleton<IAddTripService, AddTripService>();
        services.AddSingleton<ITripValidationService, TripValidationService>();
        services.AddSingleton<IPreferenceStorage, PreferenceStorage>();
        services.AddSingleton<ITripStateStorage, TripStateStorage>();

        // Pages and their view models
        services.AddTransient<StartUpPage>().AddTransient<StartUpPageViewModel>();
        services.AddTransient<LoginPage>().AddTransient<LoginPageViewModel>();
        services.AddTransient<PasswordResetPage>().AddTransient<PasswordResetPageViewModel>();
        services.AddTransient<PasswordResetCodePage>().AddTransient<PasswordResetCodePageViewModel>();
        services.AddTransient<AcceptTermsPage>().AddTransient<AcceptTermsPageViewModel>();
        services.AddTransient<RegisterWarningPage>().AddTransient<RegisterWarningPageViewModel>();
        services.AddTransient<RegisterPage>().AddTransient<RegisterPageViewModel>();
        services.AddTransient<TutorialPage>().AddTransient<TutorialPageViewModel>();
        services.AddTransient<HelpPage>().AddTransient<HelpPageViewModel>();
        services.AddTransient<DashboardPage>().AddTransient<DashboardPageViewModel>();
        services.AddTransient<DashboardWarningPage>().AddTransient<DashboardWarningPageViewModel>();
        services.AddTransient<DashboardSubmitWarningPage>().AddTransient<DashboardSubmitWarningPageViewModel>();
        services.AddTransient<SupervisorListViewPage>().AddTransient<SupervisorListViewPageViewModel>();
        services.AddTransient<AddSupervisorInfoPage>().AddTransient<AddSupervisorInfoPageViewModel>();
        services.AddTransient<AddSupervisorPage>().AddTransient<AddSupervisorPageViewModel>();
        services.AddTransient<VehicleListPage>().AddTransient<VehicleListPageViewModel>();
        services.AddTransient<AddVehiclePage>().AddTransient<AddVehicleViewModel>();
        services.AddTransient<TripListViewPage>().AddTransient<TripListViewPageViewModel>();
        services.AddTransient<AddTripPage>().AddTransient<AddTripPageViewModel>();
        services.AddTransient<TripDetailPage>().AddTransient<TripDetailPageViewModel>();
        // One timed trip at a time: AppShell restores its state on the instance the page shows.
        services.AddTransient<TimedTripPage>().AddSingleton<TimedTripPageViewModel>();
        services.AddTransient<FinishTripPage>().AddTransient<FinishTripPageViewModel>();
        services.AddTransient<SelectSupervisorPage>().AddTransient<SelectSupervisorPageViewModel>();
        services.AddTransient<SelectVehiclePage>().AddTransient<SelectVehiclePageViewModel>();
        services.AddTransient<ProfilePage>().AddTransient<ProfilePageViewModel>();
        services.AddTransient<ProfileChangePasswordPage>().AddTransient<ProfileChangePasswordPageViewModel>();
        services.AddTransient<ChangeHoursPage>().AddTransient<ChangeHoursPageViewModel>();
        services.AddTransient<ChangeHoursReasonViewModel>().AddTransient<ChangeHoursFormViewModel>();
        services.AddTransient<EmailProgressPage>().AddTransient<EmailProgressPageViewModel>();
        services.AddTransient<DeleteAccountPage>().AddTransient<DeleteAccountPageViewModel>();

        platformServices?.Invoke(services);

        return builder.Build();
    }
}
