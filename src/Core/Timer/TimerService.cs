using Logbook.MAUI.Core.Device;

namespace Logbook.MAUI.Core.Timer;

/// <summary>
/// Runs the timed-trip timer, and location tracking while it runs. A restarted app starts it
/// again from the saved timed trip's start.
/// </summary>
public class TimerService : ITimerService
{
    private readonly ILocationService _locationService;
    private DateTime? _startTimeUtc;

    public TimerService(ILocationService locationService)
    {
        _locationService = locationService;
    }

    public bool TimerRunning { get; set; }
    public DateTime Now => DateTime.Now;
    public DateTime UtcNow => DateTime.UtcNow;
    public DateTime Today => DateTime.Today;

    public Task StartTimer(DateTime? startTimeUtc = null)
    {
        _startTimeUtc = startTimeUtc ?? UtcNow;
        return ResumeTimer();
    }

    /// <summary>
    /// Runs the timer again from its start; without one there is nothing to resume.
    /// </summary>
    public Task ResumeTimer()
    {
        if (TimerRunning || _startTimeUtc == null)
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
        _startTimeUtc = null;
    }
}
