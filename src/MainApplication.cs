/*
 * Android application object: forces light mode and publishes itself as Current when constructed,
 * sets up Firebase and turns on Crashlytics collection when the app starts, and builds the MAUI
 * app through MauiProgram.
 */
using Android.App;
using Android.Runtime;
using Firebase;
using Firebase.Crashlytics;
using Java.Lang;

namespace Logbook.MAUI
{
    [Application]
    public class MainApplication : MauiApplication
    {
        public static MainApplication Current { get; set; }

        public MainApplication(nint handle, JniHandleOwnership ownership)
            : base(handle, ownership)
        {
            AndroidX.AppCompat.App.AppCompatDelegate.DefaultNightMode = AndroidX.AppCompat.App.AppCompatDelegate.ModeNightNo;
            Current = this;
        }

        public override void OnCreate()
        {
            base.OnCreate();

            // If the first initialisation returns null, it is retried with this application
            // instance.
            if (FirebaseApp.InitializeApp(Android.App.Application.Context) == null)
                FirebaseApp.InitializeApp(this);

            FirebaseCrashlytics.Instance.SetCrashlyticsCollectionEnabled(new Java.Lang.Boolean(true));
        }

        protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
    }
}
