/*
 * Runs a timer that can start from an optional UTC time, then resume, stop and clear, and exposes
 * the current clock values.
 */
using System;
using System.Threading.Tasks;

namespace Logbook.MAUI.Core.Timer;

public interface ITimerService
{
    bool TimerRunning { get; set; }
    DateTime Now { get; }
    DateTime UtcNow { get; }
    DateTime Today { get; }
    Task StartTimer(DateTime? startTimeUtc = null);
    Task ResumeTimer();
    void StopTimer();
    void ClearTimer();
}
