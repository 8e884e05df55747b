/*
 * Registers with the application's activity lifecycle callbacks when constructed. Pausing any
 * activity runs the background action, and resuming one starts the resume task. Each register call
 * replaces the earlier action. The other callbacks do nothing.
 */
using Android.App;
using Android.OS;
using Logbook.MAUI.Core.LifeCycle;
using Object = Java.Lang.Object;
using Application = Android.App.Application;

namespace Logbook.MAUI.Droid.Services;

public class PlatformLifecycleServiceDroid : Object, Application.IActivityLifecycleCallbacks, IPlatformLifecycleService
{
    Action? _enterBackgroundAction;

    Func<Task>? _becomeActiveAction;

    public PlatformLifecycleServiceDroid()
    {
        MainApplication.Current!.RegisterActivityLifecycleCallbacks(this);
    }

    public void RegisterBackgroundAction(Action action)
    {
        this._enterBackgroundAction = action;
    }

    public void RegisterResumeAction(Func<Task> action)
    {
        this._becomeActiveAction = action;
    }

    public void OnActivityPaused(Activity? activity)
    {
        this._enterBackgroundAction?.Invoke();
    }

    public void OnActivityResumed(Activity? activity)
    {
        // The task is started but not awaited, so the callback returns at once.
        _ = this._becomeActiveAction?.Invoke();
    }

    public void OnActivityCreated(Activity? activity, Bundle? savedInstanceState)
    {
    }

    public void OnActivityDestroyed(Activity? activity)
    {
    }

    public void OnActivitySaveInstanceState(Activity? activity, Bundle? outState)
    {
    }

    public void OnActivityStarted(Activity? activity)
    {
    }

    public void OnActivityStopped(Activity? activity)
    {
    }
}
