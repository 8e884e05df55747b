namespace Logbook.MAUI.Core.Extensions;

/// <summary>
/// Time helpers for trips. Dark time is counted between 18:00 and 06:00.
/// </summary>
public static class DateTimeExtensions
{
    private static readonly TimeSpan DarkStart = new(18, 0, 0);
    private static readonly TimeSpan DarkEnd = new(6, 0, 0);

    /// <summary>
    /// Whole seconds since 1 January 1970 UTC.
    /// </summary>
    public static int ToEpochTime(this DateTime dateTime)
    {
        return (int)(dateTime.ToUniversalTime() - DateTime.UnixEpoch).TotalSeconds;
    }

    /// <summary>
    /// Hours and minutes of the span, e.g. 1 h 30 min gives "1h 30min" and 45 min gives "45min".
    /// </summary>
    public static string ToFormattedDuration(this TimeSpan duration)
    {
        var hours = (int)duration.TotalHours;
        return hours != 0 ? $"{hours}h {duration.Minutes}min" : $"{duration.Minutes}min";
    }

    /// <summary>
    /// Dark minutes in the same form as ToFormattedDuration, e.g. 90 gives "1h 30min".
    /// </summary>
    public static string ToFormattedDarkHours(this int darkMinutes)
    {
        return TimeSpan.FromMinutes(darkMinutes).ToFormattedDuration();
    }

    /// <summary>
    /// True when a trip from startTime to endTime touches dark time. An end before the start means
    /// the trip ran past midnight.
    /// </summary>
    public static bool AnyDarkTravelFound(this TimeSpan startTime, TimeSpan endTime)
    {
        return endTime < startTime || startTime < DarkEnd || endTime > DarkStart;
    }

    /// <summary>
    /// The whole minutes of the trip that fall in dark time, the most that can be logged as night
    /// driving. For example, 17:00 to 19:30 allows 90.
    /// </summary>
    public static int ToMaxNightMinutesAllowed(this DateTime start, DateTime end)
    {
        var darkMinutes = 0.0;

        // Each dark period runs from 18:00 on one day to 06:00 on the next.
        for (var day = start.Date.AddDays(-1); day <= end.Date; day = day.AddDays(1))
        {
            var darkFrom = day + DarkStart;
            var darkTo = day.AddDays(1) + DarkEnd;
            var overlapFrom = start > darkFrom ? start : darkFrom;
            var overlapTo = end < darkTo ? end : darkTo;

            if (overlapTo > overlapFrom)
                darkMinutes += (overlapTo - overlapFrom).TotalMinutes;
        }

        return (int)darkMinutes;
    }
}
