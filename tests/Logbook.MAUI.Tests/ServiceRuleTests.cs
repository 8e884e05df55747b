/*
 * Tests trip validation, hour totals and logbook submission rules by calling the app's services
 * directly against its database. One app is shared by the whole class through the SharedApp
 * fixture, so every test keeps clear of earlier rows by signing in as a new random driver and
 * tagging its rows with that id. Save writes completed trips placed a number of minutes before
 * Now, all in the vehicle "car" and validated unless told otherwise. Rows of other drivers are
 * added on purpose and must be left out of every result.
 */
using Logbook.MAUI.Core.Database.Models;
using Logbook.MAUI.Core.Database.Repositories.Common;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Helpers;
using Logbook.MAUI.Features.Common.Services;
using Logbook.MAUI.Features.Dashboard.Services;
using Logbook.MAUI.Features.Supervisor.Models;
using Logbook.MAUI.Features.Trip.Models;
using Logbook.MAUI.Features.Trip.Resources;
using Logbook.MAUI.Features.Trip.Services;
using Logbook.MAUI.Features.Vehicle.Models;

namespace Logbook.MAUI.Tests;

/// <summary>One app for the class; each test signs in as a driver of its own.</summary>
public sealed class SharedApp : IDisposable
{
    /// <summary>
    /// Built once for the class; xUnit disposes the fixture after the class's last test.
    /// </summary>
    public AppHarness App { get; } = new();
    public void Dispose() => App.Dispose();
}

/// <summary>
/// The rules of the trip checks, the hour totals and the submission gates, on the app's own
/// services and database.
/// </summary>
public class ServiceRuleTests(SharedApp shared) : IClassFixture<SharedApp>
{
    /// <summary>
    /// Now is cut to whole minutes, so the trip times built from it fall on minute boundaries; for
    /// example 10:23:45.6 becomes 10:23.
    /// </summary>
    static readonly DateTime Now = DateTime.Now.Date.AddMinutes((int)DateTime.Now.TimeOfDay.TotalMinutes);
    AppHarness App => shared.App;

    async Task<string> SignIn()
    {
        // A fresh id per test keeps rows from earlier tests out of this test's checks and totals.
        var driver = Guid.NewGuid().ToString();
        // The services are expected to take the current driver from this stored user id.
        await App.Get<ISecureStorageService>().SetAsync("user_id", driver);
        return driver;
    }

    /// <summary>
    /// startAgo and endAgo are minutes before Now; for example 60 and 30 give a 30-minute trip that
    /// ended half an hour ago.
    /// </summary>
    Task<Trip> Save(string driver, int startOdo = 0, int endOdo = 0, int startAgo = 0, int endAgo = 0,
        int credited = 0, int day = 0, int dark = 0, bool night = false, bool validated = true) =>
        App.Get<IDriverDependentRepository<Trip>>().AddAsync(new Trip
        {
            ItemGuid = Guid.NewGuid().ToString(), DriverItemGuid = driver, VehicleItemGuid = "car",
            StartOdometer = startOdo, EndOdometer = endOdo,
            StartTripTime = Now.AddMinutes(-startAgo), EndTripTime = Now.AddMinutes(-endAgo),
            TotalCreditedMinutes = credited, TotalDayMinutes = day, TotalDarkMinutes = dark, NightTravel = night,
            Validated = validated, Completed = true
        });

    /// <summary>
    /// Saved: trip A 300-400 two days ago, trip B 500-600 a day ago (both an hour long), and
    /// another driver's 0-10000 trip in the same vehicle over the whole time, which no rule may see.
    /// </summary>
    [Theory]
    [InlineData("Home", "Work", 60, 30, 700, 750, "night dark", null)]
    [InlineData("", "Work", 60, 30, 700, 750, "", nameof(TripResources.AddTripStartSuburbError))]
    [InlineData("Home", "", 60, 30, 700, 750, "", nameof(TripResources.AddTripEndSuburbError))]
    [InlineData("Home", "Work", -30, -60, 700, 750, "", nameof(TripResources.AddTripStartTripTimeError))]
    [InlineData("Home", "Work", 60, -30, 700, 750, "", nameof(TripResources.AddTripEndTripTimeError))]
    [InlineData("Home", "Work", 60, 30, 700, 700, "", nameof(TripResources.AddTripStartEndEqualOdometerError))]
    [InlineData("Home", "Work", 60, 30, 750, 700, "", nameof(TripResources.AddTripStartOdometerGreaterThanEndOdometerError))]
    [InlineData("Home", "Work", 60, 60, 700, 750, "", nameof(TripResources.AddTripStartGreaterThanEndTimeError))]
    [InlineData("Home", "Work", 1420, 1400, 700, 750, "", nameof(TripResources.AddTripTripOverlappedError))]
    [InlineData("Home", "Work", 60, 30, 320, 380, "", nameof(TripResources.AddTripOdometerOverlappedError))]
    [InlineData("Home", "Work", 60, 30, 450, 550, "", nameof(TripResources.AddTripOdometerInconsistentError))]
    [InlineData("Home", "Work", 2000, 1900, 650, 700, "", nameof(TripResources.AddTripOdometerGreaterThanFutureError))]
    [InlineData("Home", "Work", 2000, 1900, 550, 650, "", nameof(TripResources.AddTripOdometerGreaterThanFutureError))]
    [InlineData("Home", "Work", 1380, 1320, 500, 550, "edit", nameof(TripResources.AddTripOdometerEqualToOtherTripError))]
    [InlineData("Home", "Work", 60, 30, 550, 650, "", nameof(TripResources.AddTripOdometerOverlappedError))]
    [InlineData("Home", "Work", 60, 30, 700, 750, "nosupervisor", nameof(TripResources.AddTripSelectSupervisorErrorMessage))]
    [InlineData("Home", "Work", 60, 30, 700, 750, "nocar", nameof(TripResources.AddTripSelectVehicleErrorMessage))]
    [InlineData("Home", "Work", 60, 30, 700, 750, "nocar novehicles", nameof(TripResources.AddTripSelectVehicleErrorMessage))]
    [InlineData("Home", "Work", 60, 30, 700, 750, "night", nameof(TripResources.AddTripNightTimeTravelErrorMessage))]
    public async Task A_trip_is_refused_with_the_message_of_the_first_rule_it_breaks(string from, string to,
        int startAgo, int endAgo, int startOdo, int endOdo, string flags, string message)
    {
        var driver = await SignIn();
        await App.Get<IDriverDependentRepository<Supervisor>>().AddAsync(new Supervisor { ItemGuid = driver + "-s", DriverItemGuid = driver });
        // Without the "novehicles" flag the driver has the vehicle "car", which the saved trips
        // and the default VehicleDTO use.
        if (!flags.Contains("novehicles"))
            await App.Get<IDriverDependentRepository<Vehicle>>().AddAsync(new Vehicle { ItemGuid = "car", DriverItemGuid = driver });
        await Save(driver, 300, 400, 2880, 2820);
        await Save(driver, 500, 600, 1440, 1380);
        // The other driver's trip spans the whole period at readings 0 to 10000 in the same car.
        // For example, a trip at 320 to 380 lies inside trip A's 300 to 400, a trip at 450 to 550
        // after trip B starts below B's end of 600, and a trip at 650 to 700 placed before trip A
        // reads above the later trips.
        await Save(Guid.NewGuid().ToString(), 0, 10000, 3000, 10);

        // The "edit" flag gives the trip its own ItemGuid, and "dark" gives it 10 dark minutes.
        var trip = new TripDTO
        {
            ItemGuid = flags.Contains("edit") ? Guid.NewGuid().ToString() : null, StartLocation = from,
            FinishLocation = to, StartOdometer = startOdo, EndOdometer = endOdo, TotalDarkMinutes = flags.Contains("dark") ? 10 : 0
        };
        // Start and end are split into date and time of day for IsTripValid; for example 1420 and
        // 1400 minutes ago fall inside trip B's 1440 to 1380.
        var (start, end) = (Now.AddMinutes(-startAgo), Now.AddMinutes(-endAgo));
        // The flags null out the supervisor or the vehicle and set the night choice.
        var result = await App.Get<ITripValidationService>().IsTripValid(trip, start.Date, end.Date, start.TimeOfDay, end.TimeOfDay,
            flags.Contains("nosupervisor") ? null : new SupervisorDTO { ItemGuid = driver + "-s" },
            flags.Contains("nocar") ? null : new VehicleDTO { ItemGuid = "car" }, flags.Contains("night"));

        // The expected message is looked up by its resource name; a valid trip has an empty
        // message.
        Assert.Equal(message == null ? "" : TripResources.ResourceManager.GetString(message), result.ValidationMessage);
        Assert.Equal(message == null, result.IsValid);
    }

    [Fact]
    public async Task A_start_reading_below_the_drivers_last_reading_in_the_vehicle_is_refused()
    {
        var driver = await SignIn();
        // The driver's last reading in the car is 600; the other driver's 10000 must be ignored.
        await Save(driver, 500, 600, 1440, 1380);
        await Save(Guid.NewGuid().ToString(), 0, 10000, 3000, 10);
        var validation = App.Get<ITripValidationService>();

        Assert.False(await validation.IsStartOdometerValid(599, "car"));
        Assert.True(await validation.IsStartOdometerValid(600, "car"));
    }

    [Theory]
    [InlineData(false, 100, 10)]
    [InlineData(true, 50, 5)]
    public async Task Dashboard_counts_credit_three_times_and_dark_minutes_only_on_night_trips(bool adjusted, int requiredHours, int requiredNightHours)
    {
        var driver = await SignIn();
        // 60 credited minutes count as 180; this is a night trip, so its 30 dark minutes count.
        await Save(driver, credited: 60, day: 120, dark: 30, night: true);
        // Not marked as night travel, so its 45 dark minutes are left out and only the 40 day
        // minutes count.
        await Save(driver, day: 40, dark: 45);
        // Unvalidated and another driver's trips add nothing.
        await Save(driver, day: 500, validated: false);
        await Save(Guid.NewGuid().ToString(), day: 1000);
        if (adjusted)
            await App.Get<IRepository<ManualAdjustment>>().AddAsync(new ManualAdjustment { DriverItemGuid = driver, RequiredTotalMinutes = 3000, RequiredDarkMinutes = 300 });

        var hours = await App.Get<IDashboardService>().GetHoursSummary();

        // 60 * 3 + (120 + 40) + 30 = 370 in all; day 160 + 180 = 340; night 30.
        Assert.Equal((6, 10), (hours.TotalHours, hours.TotalRemainingMins));
        // 340 day minutes read as 5 hours 40 minutes; night is reported in minutes.
        Assert.Equal((5, 40, 30), (hours.DayHours, hours.DayRemainingMins, hours.NightMins));
        Assert.Equal((requiredHours, requiredNightHours), (hours.TotalRequiredHours, hours.TotalRequiredDarkHours));
    }

    /// <summary>The target is 6000 minutes with 600 at night; credited minutes count three times.</summary>
    [Theory]
    [InlineData(600, 3600, 600, false, null, false, true, false)]
    [InlineData(600, 3600, 600, true, null, true, false, false)]
    [InlineData(600, 3600, 600, true, false, false, true, false)]
    [InlineData(600, 4200, 0, false, null, false, false, true)]
    [InlineData(0, 5000, 600, false, null, false, false, false)]
    public async Task Logbook_is_ready_once_the_target_is_met_and_it_is_not_locked(int credited, int day, int dark,
        bool submitted, bool? lockRow, bool locked, bool ready, bool missingNight)
    {
        var driver = await SignIn();
        // The Profile row is keyed by the driver id and carries the submitted flag.
        await App.Get<IRepository<Profile>>().AddAsync(new Profile { ItemGuid = driver, LogbookSubmitted = submitted });
        if (lockRow != null)
            await App.Get<IRepository<LogbookLock>>().AddAsync(new LogbookLock { DriverItemGuid = driver, Locked = lockRow.Value });
        // For example, 600 credited minutes count as 1800, plus 3600 day and 600 dark makes 6000;
        // in the fourth case 1800 + 4200 reaches 6000 with no night minutes, and in the last 5000
        // + 600 falls short.
        await Save(driver, credited: credited, day: day, dark: dark, night: true);
        var logbook = App.Get<ILogbookService>();

        // A submitted profile locks the logbook unless a lock row for the driver says Locked is
        // false, as the third case shows.
        Assert.Equal(locked, await logbook.IsLogbookLocked());
        Assert.Equal(ready, await logbook.IsLogbookReadyForSubmission());
        Assert.Equal(missingNight, await logbook.IsTargetHoursMetButMissingNight());
    }

    [Theory]
    [InlineData("email", "ann@example.com", true)]
    [InlineData("email", "ann @example.com", false)]
    [InlineData("password", "Secre", false)]
    [InlineData("password", "Secret", true)]
    [InlineData("licence", " 123456789 ", true)]
    [InlineData("licence", "1234567890", false)]
    [InlineData("mobile", "0412 345 678", true)]
    [InlineData("mobile", "0312345678", false)]
    public void ValidationHelper_accepts_only_well_formed_input(string rule, string input, bool valid)
    {
        // Any rule other than email, password or licence goes to the mobile check; the cases show
        // a space inside an email, a five-character password, a ten-digit licence and a mobile
        // starting 03 refused, while surrounding spaces on a licence and spaces inside a mobile
        // are accepted.
        Assert.Equal(valid, rule switch
        {
            "email" => ValidationHelper.IsEmailValid(input),
            "password" => ValidationHelper.IsPasswordValid(input),
            "licence" => ValidationHelper.IsLicenceValid(input),
            _ => ValidationHelper.IsMobileValid(input)
        });
    }
}
