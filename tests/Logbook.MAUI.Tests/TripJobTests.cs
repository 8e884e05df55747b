/*
 * Runs the trip screens against a signed-in driver who has a supervisor aliased Dad (not a
 * trainer) and one car, both added locally. Seeded trips each come with a TripValidation row. Form
 * fields are reached by number, with "type n value" and "tap n", and the tests check both the
 * screen text and the stored Trip and TripValidation rows. The cases cover a trip added by hand
 * with its checks, a timed trip kept in ITripStateStorage across a restart, the trip list tabs
 * with edit, resend and delete, and picking or adding a supervisor and vehicle partway through the
 * form.
 */
using Logbook.MAUI.Core.Database.Models;
using Logbook.MAUI.Core.Database.Repositories.Common;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Messenger.Messages;
using Logbook.MAUI.Features.Supervisor.Models;
using Logbook.MAUI.Features.Supervisor.Resources;
using Logbook.MAUI.Features.Trip.Helpers;
using Logbook.MAUI.Features.Trip.Resources;

namespace Logbook.MAUI.Tests;

/// <summary>
/// The trip jobs through the screen: adding a trip by hand, timing one live, the trip list and
/// picking a supervisor and vehicle, for a signed-in driver with supervisor Dad and car Corolla.
/// </summary>
public class TripJobTests
{
    static async Task<(AppHarness App, string Driver)> SignIn(params Trip[] trips)
    {
        var app = new AppHarness();
        var driver = app.Register().Id;
        app.LogIn();
        await app.Get<IDriverDependentRepository<Supervisor>>().AddAsync(new Supervisor
            { ItemGuid = "dad", DriverItemGuid = driver, Alias = "Dad", FirstName = "Bob", LastName = "Lee" });
        await app.Get<IDriverDependentRepository<Vehicle>>().AddAsync(new Vehicle
            { ItemGuid = "corolla", DriverItemGuid = driver, Name = "Corolla", NumberPlate = "ABC123" });
        foreach (var trip in trips)
        {
            // Each seeded trip is stamped with the driver's id and gets its own TripValidation
            // row, which the delete test later expects to be removed.
            trip.DriverItemGuid = driver;
            await app.Get<IDriverDependentRepository<Trip>>().AddAsync(trip);
            await app.Get<IDriverDependentRepository<TripValidation>>().AddAsync(new TripValidation
                { ItemGuid = Guid.NewGuid().ToString(), TripItemGuid = trip.ItemGuid, DriverItemGuid = driver });
        }
        return (app, driver);
    }

    /// <summary>An hour's trip in the Corolla from 09:00, the given days ago.</summary>
    static Trip Past(string to, int daysAgo, int startOdo, int endOdo, bool validated = false, bool rejected = false) => new()
    {
        ItemGuid = Guid.NewGuid().ToString(), SupervisorItemGuid = "dad", VehicleItemGuid = "corolla", StartLocation = "Home",
        FinishLocation = to, StartOdometer = startOdo, EndOdometer = endOdo, TravelDate = DateTime.Today.AddDays(-daysAgo),
        StartTripTime = DateTime.Today.AddDays(-daysAgo).AddHours(9), EndTripTime = DateTime.Today.AddDays(-daysAgo).AddHours(10),
        TotalDayMinutes = 60, Completed = true, Validated = validated, Rejected = rejected, SupervisorComment = rejected ? "Wrong car" : null
    };

    /// <summary>The dashboard's "+" and its Trip choice.</summary>
    static string OpenAddTrip(AppHarness app)
    {
        app.Do("tap 2");
        app.Do("answer Trip");
        // Waits until the add form shows its Start Odometer field, then returns that screen.
        return app.WaitFor("Start Odometer: \"");
    }

    [Fact]
    public async Task A_trip_added_by_hand_is_saved_with_its_day_and_dark_minutes_and_a_broken_rule_saves_nothing()
    {
        var (app, _) = await SignIn(Past("Work", 3, 0, 120));
        using var _app = app;

        // The GPS location fills the start location.
        app.Do("gps Logan");
        var add = OpenAddTrip(app);
        Assert.Contains("Start Location: \"Logan\"", add);
        Assert.Contains("Dad", add);
        Assert.Contains("Corolla", add);
        // The start odometer comes from the end odometer of the previous trip, which is 120.
        Assert.Contains("Start Odometer: \"120\"", add);

        app.Do("tap Enter All Details");
        app.WaitFor("(Add Trip)");
        var yesterday = DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy");
        app.Do("type 5 Ipswich");
        // Field 11 is the end odometer. With 100 below the start of 120, the form shows the
        // odometer error and disables Add Trip.
        app.Do("type 11 100");
        app.Do($"type 14 {yesterday}");
        app.Do("type 15 17:00");
        app.Do("type 18 19:00");
        var refused = app.WaitFor(TripResources.AddTripStartOdometerGreaterThanEndOdometerError);
        Assert.Contains(TripResources.AddTripStartOdometerGreaterThanEndOdometerError, refused);
        Assert.Contains("(Add Trip) disabled", refused);

        // Three days ago at 09:30 it overlaps the saved trip.
        app.Do("type 11 150");
        app.Do($"type 14 {DateTime.Today.AddDays(-3):dd/MM/yyyy}");
        app.Do("type 15 09:30");
        app.Do("type 18 10:30");
        Assert.Contains(TripResources.AddTripTripOverlappedError, app.WaitFor(TripResources.AddTripTripOverlappedError));
        // Tapping Add Trip while the overlap error shows stores nothing, so only the seeded trip
        // remains.
        app.Do("tap Add Trip");
        Assert.Single(await app.Rows<Trip>());

        app.Do($"type 14 {yesterday}");
        app.Do("type 15 17:00");
        app.Do("type 18 19:00");
        // Selecting field 19 and entering 0:45 night time gives 45 dark minutes. The 17:00 to
        // 19:00 trip lasts 120 minutes, which leaves 75 day minutes.
        app.Do("tap 19");
        app.Do("type Night 0:45");
        // The trailing newline matches only an Add Trip button with no " disabled" after it.
        app.WaitFor("(Add Trip)\n");
        app.Do("tap Add Trip");
        Assert.Contains("=== Summary ===", app.WaitFor("=== Summary ==="));

        var trip = Assert.Single(await app.Rows<Trip>(), t => t.FinishLocation == "Ipswich");
        Assert.Equal((120, 150, DateTime.Today.AddDays(-1).AddHours(17), DateTime.Today.AddDays(-1).AddHours(19)),
            (trip.StartOdometer, trip.EndOdometer, trip.StartTripTime, trip.EndTripTime));
        Assert.Equal((75, 45, true, true, false), (trip.TotalDayMinutes, trip.TotalDarkMinutes, trip.NightTravel, trip.Completed, trip.Validated));
        Assert.Contains(await app.Rows<TripValidation>(), v => v.TripItemGuid == trip.ItemGuid);
    }

    [Fact]
    public async Task A_timed_trip_comes_back_after_a_restart_and_finishes_with_its_real_start_and_end()
    {
        var (app, _) = await SignIn();
        using var _app = app;
        app.Get<IPreferenceService>().RememberUser = true;

        OpenAddTrip(app);
        app.Do("tap Start Timed Trip");
        // The timer starts near zero, so "00:00:0" matches its first seconds.
        Assert.Contains("00:00:0", app.WaitFor("(Stop)"));

        // The app is closed while the trip goes on for half an hour.
        var storage = app.Get<ITripStateStorage>();
        // Moving the saved start back 30 minutes makes the restored trip behave as if it had been
        // timed for half an hour.
        var state = storage.LoadState();
        var start = state.TripItem.StartTripTime.Value.AddMinutes(-30);
        state.TripItem.StartTripTime = start;
        storage.SaveState(state);
        app.Restart();
        app.WaitFor("(Continue)");
        app.Do("tap Continue");
        // After Continue, the timer counts from the saved start, so it reads 30 minutes.
        Assert.Contains("00:30:", app.WaitFor("00:30:"));

        app.Do("tap Stop");
        app.Do("type Odometer 12");
        app.Do("tap Change Details");
        var details = app.WaitFor("End Odometer: \"12\"");
        Assert.Contains("End Odometer: \"12\"", details);
        // The details page shows the moved start time to the minute.
        Assert.Contains($"time: {start:HH:mm}", details);

        app.Do("back");
        app.Do("tap Finish");
        app.WaitFor("=== Summary ===");

        var trip = Assert.Single(await app.Rows<Trip>());
        // The stored start is cut to the whole minute, with seconds and finer parts dropped.
        var minute = new DateTime(start.Year, start.Month, start.Day, start.Hour, start.Minute, 0);
        Assert.Equal((minute, 12, true, true), (trip.StartTripTime, trip.EndOdometer, trip.RealTimeTrip, trip.Completed));
        // The end time is when Stop was tapped, so it must fall within the last two minutes.
        Assert.InRange(DateTime.Now - trip.EndTripTime.Value, TimeSpan.Zero, TimeSpan.FromMinutes(2));
        // Night time is only what the driver selects on the trip's details.
        Assert.Equal(((int)(trip.EndTripTime - trip.StartTripTime).Value.TotalMinutes, 0), (trip.TotalDayMinutes, trip.TotalDarkMinutes));
        Assert.Contains(await app.Rows<TripValidation>(), v => v.TripItemGuid == trip.ItemGuid);
        // Finishing clears the saved timed-trip state.
        Assert.Null(app.Get<ITripStateStorage>().LoadState());
    }

    [Fact]
    public async Task The_trip_list_groups_by_approval_and_edits_deletes_and_resends_a_trip()
    {
        // The three trips are on different days and their odometers run on from one another (0–10,
        // 10–20, 20–30).
        Trip pending = Past("Pending", 5, 0, 10), approved = Past("Approved", 4, 10, 20, validated: true), rejected = Past("Rejected", 3, 20, 30, rejected: true);
        var (app, _) = await SignIn(pending, approved, rejected);
        using var _app = app;

        app.Do("menu Trips");
        foreach (var (tab, trip) in new[] { ("Pending", pending), ("Approved", approved), ("Rejected", rejected) })
        {
            var list = app.Do($"tap {tab}");
            // Each tab groups its trips under a month and year heading taken from the trip's
            // start.
            Assert.Contains(trip.StartTripTime.Value.ToString("MMMM yyyy"), list);
            Assert.Contains($"Home - {tab}", list);
            // The list shows exactly one of the three trips: the one for this tab.
            Assert.Single(new[] { "Home - Pending", "Home - Approved", "Home - Rejected" }, list.Contains);
        }

        // An approved trip asks before it is sent for approval again.
        app.Do("tap Approved");
        app.Do("tap Home - Approved");
        app.WaitFor("(Update Trip)");
        // Changing the approved trip's end odometer from 20 to 19 enables Update Trip.
        app.Do("type 11 19");
        app.WaitFor("(Update Trip)\n");
        Assert.Contains(TripResources.SupervisorConfirmContent, app.Do("tap Update Trip"));
        app.Do("answer Yes");
        app.WaitFor("=== Summary ===");
        // After the driver confirms, the trip is stored again as not validated.
        Assert.False(Assert.Single(await app.Rows<Trip>(), t => t.ItemGuid == approved.ItemGuid).Validated);

        app.Do("menu Trips");
        app.Do("tap Pending");
        app.Do("tap Home - Pending");
        app.WaitFor("(Update Trip)");
        // Tap 2 opens the trip's actions. Resend makes the server record the trip's guid.
        app.Do("tap 2");
        app.Do("answer Resend");
        var resent = app.Accounts.All.Single().ResentValidations;
        // The resend runs asynchronously, so the test polls the server list until it fills.
        app.Until(() => resent.Count > 0);
        Assert.Equal([pending.ItemGuid], resent);

        app.Do("tap 2");
        app.Do("answer Delete");
        app.Do("answer Yes");
        app.WaitFor("=== Summary ===");
        Assert.DoesNotContain(await app.Rows<Trip>(), t => t.ItemGuid == pending.ItemGuid);
        // Deleting the trip also removes its TripValidation row.
        Assert.DoesNotContain(await app.Rows<TripValidation>(), v => v.TripItemGuid == pending.ItemGuid);
    }

    [Fact]
    public async Task Supervisors_and_vehicles_picked_or_added_on_the_way_come_back_to_the_trip()
    {
        var (app, _) = await SignIn(Past("Work", 3, 0, 120));
        using var _app = app;

        OpenAddTrip(app);
        // The start odometer and location typed here must still be on the form after the
        // supervisor list returns.
        app.Do("type 6 150");
        app.Do("type 2 Home");
        app.Do("tap Supervisor");
        app.WaitFor("Dad");
        app.Do($"tap {SupervisorResources.TabDriverTrainers}");
        // Dad is no trainer, so the trainers tab does not list him: his deletion leaves the list alone.
        app.Device.Ui.Invoke(() => app.Get<IMessengerService>().Send(new SupervisorRefreshMessage(new SupervisorDTO { ItemGuid = "dad" }, SupervisorCommandType.Delete)));
        app.Do($"tap {SupervisorResources.TabAllSupervisors}");
        app.Do("tap Dad");
        Assert.Contains("Start Odometer: \"150\"", app.WaitFor("Start Location: \"Home\""));
        app.Do("tap Supervisor");
        // Tap 1 opens the add form. The new supervisor goes through the same three steps, aliased
        // Mum.
        app.Do("tap 1");
        foreach (var command in new[] { "tap Continue", "type 2 Jane", "type 4 Lee", "type 6 Mum", "tap Next", "type 2 7654321",
                     "type 4 QLD", "tap Next", "type 2 jane@example.com", "type 4 0498765432", "tap Save" })
            app.Do(command);
        app.WaitFor("Mum");
        app.Do("tap Mum");
        app.Do("tap Vehicle");
        // Tap 1 on the vehicle list opens the add form. The new vehicle is named by field 2 and
        // has plate XYZ789.
        app.Do("tap 1");
        app.Do("type 2 Yaris");
        app.Do("type 4 XYZ789");
        app.Do("tap Add Vehicle");
        app.WaitFor("Yaris");
        app.Do("tap Yaris");
        // A vehicle with no trips starts the odometer at 0.
        var add = app.WaitFor("Start Odometer: \"0\"");
        Assert.Contains("Mum", add);
        Assert.Contains("Yaris", add);
        Assert.Contains("Start Odometer: \"0\"", add);

        app.Do("tap Enter All Details");
        var details = app.WaitFor("(Add Trip)");
        Assert.Contains("Mum", details);
        Assert.Contains("Yaris", details);
        app.Do("tap Supervisor");
        app.WaitFor("Dad");
        app.Do("tap Dad");
        app.Do("tap Vehicle");
        app.WaitFor("Corolla");
        app.Do("tap Corolla");
        // Going back to the seeded car brings its start odometer back to 120, the end of its last
        // trip.
        details = app.WaitFor("Start Odometer: \"120\"");
        Assert.Contains("Dad", details);
        Assert.Contains("Corolla", details);
        Assert.Contains("Start Odometer: \"120\"", details);
    }
}
