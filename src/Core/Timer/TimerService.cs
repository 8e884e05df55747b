using Logbook.MAUI.Core.Device;
using Microsoft.Maui.Storage;

namespace Logbook.MAUI.Core.Timer;

/// <summary>
/// Runs the timed-trip timer. The start time is kept in preferences so a restarted app can resume
/// the timer, and location tracking runs while the timer does.
/// </summary>
public class TimerService : ITimerService
{
    private const string StartTimeKey = "timer_start_utc";

    private readonly IPreferences _preferences;
    private readonly ILocationService _locationService;

    public TimerService(IPreferences preferences, ILocationService locationService)
    {
        _preferences = preferences;
        _locationService = locationService;
    }

    public bool TimerRunning { get; set; }
    public DateTime Now => DateTime.Now;
    public DateTime UtcNow => DateTime.UtcNow;
    public DateTime Today => DateTime.Today;

    public Task StartTimer(DateTime? startTimeUtc = null)
    {
        _preferences.Set(StartTimeKey, startTimeUtc ?? UtcNow);
        return ResumeTimer();
    }

    /// <summary>
    /// Runs the timer again from its stored start; without one there is nothing to resume.
    /// </summary>
    public Task ResumeTimer()
    {
        if (TimerRunning || !_preferences.ContainsKey(StartTimeKey))
            return Task.CompletedTask;

        TimerRunning = true;
        _locationService.StartTracking();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Stops the timer but keeps its start, so it can be resumed.
    /// </summary>
    public void StopTimer()
    {
        if (!TimerRunning)
            return;

        TimerRunning = false;
        _locationService.StopTracking();
    }

    public void ClearTimer()
    {
        StopTimer();
        _preferences.Remove(StartTimeKey);
    }
}
