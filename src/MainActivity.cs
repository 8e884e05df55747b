/*
 * Hosts the app's MAUI activity and ties background work to its lifecycle: each SyncMessage turns
 * background polling on, every pause starts a sync, and destruction turns polling off and, if the
 * timer was running, relaunches the activity. Services are resolved from App.ServiceProvider only
 * when needed. Work is handed to IDeviceService.RunAsBackgroundSafeTaskAsync without being
 * awaited, so the lifecycle methods return before it completes. AttachBaseContext pins text
 * scaling so the system font size setting does not change it.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Util;
using AndroidX.Core.View;
using CommunityToolkit.Mvvm.Messaging;
using Logbook.MAUI.Core.Device;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Messenger.Messages;
using Logbook.MAUI.Core.Synchronisation.Services;
using Logbook.MAUI.Core.Timer;
using Logbook.MAUI.Droid.Background;
using Logbook.MAUI.Platforms.Android.Handlers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Platform;
using String = Java.Lang.String;

namespace Logbook.MAUI
{
    /// <summary>
    /// The listed configuration changes reach the running activity instead of recreating it, so
    /// rotation or a theme switch does not run OnDestroy and its relaunch logic.
    /// </summary>
    [Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, LaunchMode = LaunchMode.SingleTask, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density, ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : MauiAppCompatActivity
    {
        public static MainActivity? Instance { get; private set; }

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            
            // From API 35 Android draws apps edge to edge, so the bars are coloured here
            // explicitly, in the app bar colour.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.VanillaIceCream)
            {
                // Set the status bar color
                BarUtils.SetStatusBarColor(this, UI.Colors.PrimaryAppBarColor.ToPlatform());
                BarUtils.AddTransparentNavigationBar(Window, UI.Colors.PrimaryAppBarColor.ToPlatform(), false);
            }
        }

        protected override void OnPostCreate(Bundle? savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);

            // The null-forgiving operator only silences the compiler: if IMessengerService is not
            // registered, GetService returns null and the Register call throws.
            var messengerService = App.ServiceProvider.GetService<IMessengerService>()!;

            //Registering for the messages
            messengerService.Register<SyncMessage>(this, (r, m) => HandleSyncMessage(r, m));
        }

        private void HandleSyncMessage(object sender, SyncMessage message)
        {
            var deviceService = App.ServiceProvider.GetService<IDeviceService>()!;
            
            deviceService.RunAsBackgroundSafeTaskAsync(() =>
            {
                SyncHelper.EnsureBackgroundServicePollingEnabled();

                return Task.CompletedTask;
            });
        }

        protected override void OnPause()
        {
            base.OnPause();

            var deviceService = App.ServiceProvider.GetService<IDeviceService>()!;
            var syncService = App.ServiceProvider.GetService<ISyncService>()!;

            deviceService.RunAsBackgroundSafeTaskAsync(() =>
            {
                return syncService.PerformSyncAsync(true);
            });
        }

        protected override void OnDestroy()
        {
            var deviceService = App.ServiceProvider.GetService<IDeviceService>()!;
            var timerService = App.ServiceProvider.GetService<ITimerService>()!;

            // Read once, before anything is queued, so the cleanup and the relaunch decision use
            // the same value: true disables location and background polling and then relaunches,
            // while false disables only background polling and returns.
            var timerRunning = timerService.TimerRunning;

            deviceService.RunAsBackgroundSafeTaskAsync(() =>
            {
                if (timerRunning)
                    SyncHelper.EnsureLocationServicePollingDisabled();

                SyncHelper.EnsureBackgroundServicePollingDisabled();

                return Task.CompletedTask;
            });

            base.OnDestroy();

            if (!timerRunning)
                return;

            RestartApp();
        }

        protected override void AttachBaseContext(Context? @base)
        {
            // On a null context the base call is skipped as well.
            if (@base == null)
                return;

            var newOverride = new Configuration(@base.Resources!.Configuration);
            // FontScale 1 together with ScaledDensity set to Density makes sp equal dp: at density
            // 2.75 and a system font scale of 1.3, text stays at 2.75 pixels per sp instead of
            // 3.575.
            newOverride.FontScale = 1f;

            var context = @base.CreateConfigurationContext(newOverride);
            var displayMetrics = context.Resources!.DisplayMetrics;
            displayMetrics.ScaledDensity = displayMetrics.Density;
            // Android accepts an override configuration only before the activity's own resources
            // are first read, so it is applied before base.AttachBaseContext.
            ApplyOverrideConfiguration(newOverride);
            
            base.AttachBaseContext(context);
        }

        void RestartApp()
        {
            var intent = new Intent(this, typeof(MainActivity));
            intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);

            StartActivity(intent);
        }
    }
}
