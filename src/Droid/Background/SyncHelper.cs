/*
 * Starts and stops the sync and location background services. Each call uses the current activity
 * as context when there is one and the application context otherwise. The sync service is started
 * as a foreground service, the location service with a plain start, and each disable call stops
 * the matching service class.
 */
using Android.App;
using Android.Content;
using AndroidX.Core.Content;
using Microsoft.Maui.ApplicationModel;
using Logbook.MAUI.Core.Synchronisation.Services;
using Application = Android.App.Application;

namespace Logbook.MAUI.Droid.Background
{
    public static class SyncHelper
    {
        public static void EnsureBackgroundServicePollingEnabled()
        {
            // The application-context fallback lets these calls work when no activity is showing.
            var context = Platform.CurrentActivity ?? Application.Context;
            var intent = new Intent(context, typeof(BackgroundSyncService));
            // Started as a foreground service (Android 8 and later), which the platform allows from
            // the background; the service enters the foreground in OnStartCommand.
            ContextCompat.StartForegroundService(context, intent);
        }

        public static void EnsureBackgroundServicePollingDisabled()
        {
            var context = Platform.CurrentActivity ?? Application.Context;
            var intent = new Intent(context, typeof(BackgroundSyncService));
            context.StopService(intent);
        }

        public static void EnsureLocationServicePollingEnabled()
        {
            var context = Platform.CurrentActivity ?? Application.Context;
            var intent = new Intent(context, typeof(BackgroundLocationService));
            // Android 8 and later allows a plain start only while the app is in the foreground.
            // The service also stops itself unless the app's process is foreground.
            context.StartService(intent);
        }

        public static void EnsureLocationServicePollingDisabled()
        {
            var context = Platform.CurrentActivity ?? Application.Context;
            var intent = new Intent(context, typeof(BackgroundLocationService));
            // Stopping the service triggers its OnDestroy, which removes the notification.
            context.StopService(intent);
        }
    }
}
