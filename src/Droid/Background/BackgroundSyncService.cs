/*
 * Runs the app's data sync as a special-use foreground service built on IntentService.
 * OnStartCommand posts an ongoing notification and enters the foreground, then hands the intent to
 * the base class. The base class queues the intent for OnHandleIntent on a worker thread.
 * OnHandleIntent resolves ISyncService from the app's service provider and blocks until
 * PerformSyncAsync completes. It skips the run when a sync is already in progress and writes any
 * exception to the console instead of letting it escape.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using AndroidX.Core.App;
using Logbook.MAUI.Core.Database;
using Logbook.MAUI.Core.Synchronisation.Services;
using Microsoft.Extensions.DependencyInjection;

namespace Logbook.MAUI.Droid.Background
{
    [Service(ForegroundServiceType = ForegroundService.TypeSpecialUse, Exported = true)]
    public class BackgroundSyncService : IntentService
    {
        /// <summary>
        /// This differs from the location service's channel "1001".
        /// </summary>
        private const string NotificationChannelId = "1000";

        private const int NotificationId = 1;

        private const string NotificationChannelName = "sync_notification";

        public override StartCommandResult OnStartCommand(Intent? intent, [GeneratedEnum] StartCommandFlags flags, int startId)
        {
            // SyncHelper starts this service with StartForegroundService, and the platform then
            // requires StartForeground shortly after. Doing it before the base call ensures it
            // happens on every start.
            StartForegroundService();
            // The base implementation queues the intent for OnHandleIntent on the worker thread.
            return base.OnStartCommand(intent, flags, startId);
        }

        /// <summary>
        /// Runs on the IntentService worker thread and waits there for the sync to finish, so the
        /// service stays in the foreground until the work is done.
        /// </summary>
        protected override void OnHandleIntent(Intent? intent)
        {

            // GetService returns null if nothing is registered for the type.
            var syncService = App.ServiceProvider.GetService<ISyncService>();
            var logbookDatabase = App.ServiceProvider.GetService<ILogbookDatabase>();

            try
            {
                // A sync that is already running is not started a second time.
                if (!syncService.SyncInProgress)
                {
                    try
                    {
                        syncService.PerformSyncAsync().GetAwaiter().GetResult();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine($"Sync failed  - {ex.Message} \n{ex.StackTrace}");
                    }
                }
                else
                {
                    Console.WriteLine("Sync skipped Sync in progress");
                }
            }
            catch (Exception ex)
            {
                // The outer catch covers failures outside PerformSyncAsync, such as a null
                // syncService when SyncInProgress is read.
                Console.WriteLine($"{ex.Message}\n\n{ex.StackTrace}");
            }
        }

        private void StartForegroundService()
        {
            var notificationManager = GetSystemService(NotificationService) as NotificationManager;

            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                CreateNotificationChannel(notificationManager);
            }

            var notification = new NotificationCompat.Builder(this, NotificationChannelId)
                .SetAutoCancel(false)
                .SetOngoing(true)
                .SetSmallIcon(Resource.Mipmap.logo)
                .SetContentTitle("SyncService")
                .SetContentText("Sync service is running")
                .Build();

            // This uses id 1, distinct from the location service's id 2.
            StartForeground(NotificationId, notification);
        }

        private void CreateNotificationChannel(NotificationManager? notificationManager)
        {
            // Low importance keeps the notification silent.
            var channel = new NotificationChannel(NotificationChannelId, NotificationChannelName, NotificationImportance.Low);
            notificationManager.CreateNotificationChannel(channel);
        }
    }
}
