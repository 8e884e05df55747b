/*
 * Carries logbook hour totals and trip counts. The minute and hour fields for required, day, night
 * and remaining time are each set independently; nothing here derives one from another. Only
 * IsTargetReached is computed. Example: DayMins 5400 and NightMins 600, against 6000 required and
 * 600 dark, gives true. NightMins 599 gives false even when the total is met.
 */
namespace Logbook.MAUI.Features.Dashboard.Models;

public class HoursSummary
{
    public int TotalCreditedMinutes { get; set; }

    public int TotalRequiredMinutes { get; set; }

    public int TotalRequiredHours { get; set; }

    public int TotalRequiredDarkMinutes { get; set; }

    public int TotalRequiredDarkHours { get; set; }

    public int TotalHours { get; set; }

    public int NightHours { get; set; }

    public int DayHours { get; set; }

    public int DayMins { get; set; }

    public int NightMins { get; set; }

    public int TotalRemainingMins { get; set; }

    public int NightRemainingMins { get; set; }

    public int DayRemainingMins { get; set; }

    public int TotalTrips { get; set; }

    public int TotalSupervisors { get; set; }

    public int TotalVehicles { get; set; }

    public int ValidatedTrips { get; set; }

    public int UnValidatedTrips { get; set; }

    public string? ChangeHoursReason { get; set; }

    /// <summary>
    /// Both the total and the night targets are met; DayMins already holds the credited trainer
    /// minutes.
    /// </summary>
    public bool IsTargetReached => DayMins + NightMins >= TotalRequiredMinutes && NightMins >= TotalRequiredDarkMinutes;
}
