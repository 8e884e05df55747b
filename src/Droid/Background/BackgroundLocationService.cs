/*
 * Runs a location-type foreground service that shows an ongoing, low-priority notification while
 * it is started. OnStartCommand first checks for location permission and then checks that the
 * app's own process is in the foreground. If either check fails, the service stops itself and asks
 * not to be restarted. Otherwise CreateNotification builds the notification (creating its channel
 * on Android 8 and later) and the service enters the foreground with it. OnDestroy takes the
 * notification down again.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using AndroidX.Core.App;
using AndroidX.Core.Content;

namespace Logbook.MAUI.Droid.Background
{
    [Service(ForegroundServiceType = ForegroundService.TypeLocation, Exported = true)]
    public class BackgroundLocationService : Service
    {
        /// <summary>
        /// The channel is created under this id, and the notification builder uses the same id, so
        /// the two must match or the notification has no channel on Android 8 and later.
        /// </summary>
        private const string NotificationChannelId = "1001";

        /// <summary>
        /// This differs from the sync service's id 1, so the two services' notifications don't
        /// replace each other.
        /// </summary>
        private const int NotificationId = 2;

        private const string NotificationChannelName = "location_notification";

        /// <summary>
        /// Returning null makes the service start-only, so it can't be bound.
        /// </summary>
        public override IBinder? OnBind(Intent? intent)
        {
            return null;
        }

        public override StartCommandResult OnStartCommand(Intent? intent, [GeneratedEnum] StartCommandFlags flags, int startId)
        {
            // On Android 14 and later, entering the foreground with the location type throws a
            // SecurityException if these permissions are missing, so the service stops here
            // instead.
            if (!HasLocationPermission())
            {
                StopSelf();

                // NotSticky tells the system not to recreate the service after it is killed.
                return StartCommandResult.NotSticky;
            }

            // The service only continues while the app's process reports foreground importance. If
            // it started in the background, it shuts down at once.
            if (!IsAppInForeground())
            {
                StopSelf();

                return StartCommandResult.NotSticky;
            }

            var notification = CreateNotification(
                "Background location service running",
                "Location service is running in the background.");

            StartForeground(NotificationId, notification);

            // With Sticky, the system may recreate the service after killing it and call
            // OnStartCommand again with a null intent. Both checks then run again.
            return StartCommandResult.Sticky;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // The boolean overload is deprecated from API 33, so the flags form is used there.
            // Both forms remove the notification.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
            {
                StopForeground(StopForegroundFlags.Remove);
            }
            else
            {
                StopForeground(true);
            }
        }

        private Notification CreateNotification(string title, string content)
        {
            // This may be null, in which case the channel step does nothing and the notification
            // is still built.
            var notificationManager = GetSystemService(NotificationService) as NotificationManager;

            // Notification channels exist only from API 26.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                CreateNotificationChannel(notificationManager);
            }

            // The notification is ongoing and not auto-cancelled, so the user can't dismiss it
            // while the service runs. Low priority matches the channel's low importance on devices
            // older than Android 8.
            return new NotificationCompat.Builder(this, NotificationChannelId)
                .SetAutoCancel(false)
                .SetOngoing(true)
                .SetSmallIcon(Resource.Mipmap.logo)
                .SetContentTitle(title)
                .SetContentText(content)
                .SetPriority(NotificationCompat.PriorityLow)
                .SetCategory(NotificationCompat.CategoryService)
                .Build();
        }

        private void CreateNotificationChannel(NotificationManager? notificationManager)
        {
            if (notificationManager == null)
                return;

            var channel = new NotificationChannel(NotificationChannelId, NotificationChannelName, NotificationImportance.Low);
            // Creating a channel that already exists does not duplicate it, so this can run on
            // every start.
            notificationManager.CreateNotificationChannel(channel);
        }

        private bool HasLocationPermission()
        {
            // Android 14 requires foreground service type location
            if (Build.VERSION.SdkInt >= BuildVersionCodes.UpsideDownCake)
            {
                // On Android 14 and later fine or coarse location and the foreground-service-location
                // permission are required; older versions accept fine or coarse.
                return (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.AccessFineLocation) == Permission.Granted
                        || ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.AccessCoarseLocation) == Permission.Granted)
                    && ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ForegroundServiceLocation) == Permission.Granted;
            }
            
            // Below Android 14, either fine or coarse location alone is enough.
            return ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.AccessFineLocation) == Permission.Granted
                || ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.AccessCoarseLocation) == Permission.Granted;
        }

        private bool IsAppInForeground()
        {
            var activityManager = GetSystemService(ActivityService) as ActivityManager;
            // If the list is null, the app is treated as not being in the foreground.
            var appProcesses = activityManager?.RunningAppProcesses;
            if (appProcesses == null)
                return false;
            
            var packageName = PackageName;
            // Only a process whose name equals the package name counts, which is the app's default
            // main process.
            return appProcesses.Any(appProcess =>
                appProcess.Importance == Importance.Foreground &&
                appProcess.ProcessName == packageName);
        }
    }
}
