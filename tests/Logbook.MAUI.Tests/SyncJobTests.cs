/*
 * Checks how local changes and server answers move between the app and the account's server rows.
 * The tests write rows through the app's repositories, the trip service, or straight into the
 * database. They then start a sync by closing the flyout over the dashboard or trip list, by a
 * resync button, or by calling ISyncService directly. Because the sync runs off the UI thread,
 * Until polls until a condition holds. LogbookServerHost.Command validates or rejects trips on the
 * server. Further cases cover a second device on the same accounts, the network switched off,
 * batch limits, validation-only change sets, and the driver trainer credit cap.
 */
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Logbook.MAUI.Core.Database.Models;
using Logbook.MAUI.Core.Database.Repositories.Common;
using Logbook.MAUI.Core.Extensions;
using Logbook.MAUI.Core.Synchronisation.Services;
using Logbook.MAUI.Features.Common.Resources;
using Logbook.MAUI.Features.Trip.Models;
using Logbook.MAUI.Features.Trip.Services;
using LogbookServer;
using Newtonsoft.Json.Linq;

namespace Logbook.MAUI.Tests;

/// <summary>
/// Sync with the stand-in server as a driver meets it: closing the menu over the dashboard or trip
/// list, the resync buttons, login, a supervisor's answer, a second phone, no network.
/// </summary>
public class SyncJobTests
{
    /// <summary>
    /// Yesterday at 08:00, so a default trip from AddTrip runs from 08:00 to 09:30 the day before.
    /// </summary>
    static readonly DateTime Morning = DateTime.Today.AddDays(-1).AddHours(8);

    /// <summary>
    /// Passing another harness makes this app share its server accounts, so it logs into the
    /// existing account instead of registering a new one. Waiting for "Total" holds until the
    /// dashboard is shown.
    /// </summary>
    static AppHarness SignIn(AppHarness serverOf = null)
    {
        var app = new AppHarness(serverOf);
        if (serverOf == null)
            app.Register();
        app.LogIn();
        app.WaitFor("Total");
        return app;
    }

    /// <summary>
    /// Gives 0 when the table has never been created on the server.
    /// </summary>
    static int OnServer(AppHarness app, string table) => app.Ann.Rows.GetValueOrDefault(table)?.Count ?? 0;

    /// <summary>The sync runs off the UI thread: looks again until the condition holds or 10 s pass.</summary>
    static async Task Until(AppHarness app, Func<Task<bool>> done)
    {
        // Checks up to 100 times, 100 ms apart, then once more. If that last check fails, the
        // assertion message is the current screen.
        for (var i = 0; i < 100 && !await done(); i++)
            await Task.Delay(100);
        Assert.True(await done(), app.Do("show"));
    }

    /// <summary>Closes the menu over the page named by the menu item, which is where the app syncs.</summary>
    static void CloseMenuOver(AppHarness app, string menuItem)
    {
        app.Do($"menu {menuItem}");
        app.Do("flyout");
        app.Do("close");
    }

    /// <summary>A trainer and a car of the driver's, not yet synced, and a trip saved as the trip page saves it.</summary>
    static async Task<string> AddTrip(AppHarness app, int minutes = 90)
    {
        // Both rows use the signed-in account's id as their driver, so they belong to the same
        // driver as the trip.
        var driver = app.Ann.Id;
        await app.Get<IDriverDependentRepository<Supervisor>>().AddAsync(new Supervisor
            { ItemGuid = "s-dad", DriverItemGuid = driver, Alias = "Dad", IsDriverTrainer = true, SyncDate = DateTime.UtcNow });
        await app.Get<IDriverDependentRepository<Vehicle>>().AddAsync(new Vehicle
            { ItemGuid = "v-car", DriverItemGuid = driver, Name = "Corolla", SyncDate = DateTime.UtcNow });
        var trip = new TripDTO
        {
            SupervisorItemGuid = "s-dad", VehicleItemGuid = "v-car", StartLocation = "Brisbane", FinishLocation = "Ipswich",
            StartOdometer = 1000, EndOdometer = 1050, TravelDate = Morning, StartTripTime = Morning, EndTripTime = Morning.AddMinutes(minutes)
        };
        // The service fills in the DTO's ItemGuid, and that guid keys the trip's rows on the
        // server.
        await app.Get<IAddTripService>().AddOrUpdateTripAsync(trip);
        return trip.ItemGuid;
    }

    /// <summary>
    /// Reads the number just before "Total", so "4\n    Total" gives 4. If no such text is present,
    /// int.Parse throws.
    /// </summary>
    static int Total(string dashboard) => int.Parse(Regex.Match(dashboard, @"(\d+)\s+Total").Groups[1].Value);

    [Fact]
    public async Task Closing_the_menu_over_the_dashboard_sends_new_edited_and_deleted_rows_and_marks_them_synced()
    {
        using var app = SignIn();
        var tripGuid = await AddTrip(app);
        // A vehicle added and then deleted leaves a DeletedItem, so the server ends up holding
        // only v-car.
        var scooter = await app.Get<IDriverDependentRepository<Vehicle>>().AddAsync(new Vehicle { ItemGuid = "v-old", DriverItemGuid = app.Ann.Id });
        await app.Get<IDriverDependentRepository<Vehicle>>().DeleteAsync(scooter);

        CloseMenuOver(app, "Summary");
        await Until(app, async () => (await app.Rows<Trip>()).Single().HasSyncOccured);

        var trip = (await app.Rows<Trip>()).Single();
        // A synced trip no longer asks for its email to be resent.
        Assert.False(trip.ResendEmail);
        Assert.All(await app.Rows<Supervisor>(), s => Assert.True(s.HasSyncOccured));
        Assert.All(await app.Rows<Vehicle>(), v => Assert.True(v.HasSyncOccured));
        Assert.All(await app.Rows<TripValidation>(), v => Assert.True(v.HasSyncOccured));
        Assert.All(await app.Rows<DeletedItem>(), d => Assert.True(d.HasSyncOccured));
        Assert.Equal("Ipswich", (string)app.Ann.Rows["Trip"][tripGuid]["FinishLocation"]);
        Assert.Equal(["v-car"], app.Ann.Rows["Vehicle"].Keys);
        // The server keys the trip's validation by the trip's guid.
        Assert.Equal([tripGuid], app.Ann.Rows["TripValidation"].Keys);

        // An edit goes up from the trip list the same way, and only the edited row is sent.
        var edited = await app.Get<IAddTripService>().GetTripAsync(tripGuid);
        edited.FinishLocation = "Springfield";
        await app.Get<IAddTripService>().AddOrUpdateTripAsync(edited);
        CloseMenuOver(app, "Trips");
        // Only the edited trip was unsynced, so waiting for its flag covers the whole sync.
        await Until(app, async () => (await app.Rows<Trip>()).Single().HasSyncOccured);
        Assert.Equal("Springfield", (string)app.Ann.Rows["Trip"][tripGuid]["FinishLocation"]);
    }

    [Fact]
    public async Task A_supervisors_validation_and_rejection_reach_the_trips_on_the_next_sync()
    {
        using var app = SignIn();
        var validated = await AddTrip(app);
        var rejected = Guid.NewGuid().ToString();
        // The copy becomes a second trip through a zero Id and a new guid. It runs 1050 to 1080
        // and starts three hours later, after the first trip.
        var second = (await app.Get<IAddTripService>().GetTripAsync(validated)).Clone() as TripDTO;
        (second.Id, second.ItemGuid, second.FinishLocation) = (0, rejected, "Logan");
        (second.StartOdometer, second.EndOdometer, second.StartTripTime, second.EndTripTime) = (1050, 1080, Morning.AddHours(3), Morning.AddHours(4));
        await app.Get<IAddTripService>().AddOrUpdateTripAsync(second);
        CloseMenuOver(app, "Summary");
        await Until(app, () => Task.FromResult(OnServer(app, "TripValidation") == 2));
        // Neither trip is validated yet, so the dashboard total is 0.
        Assert.Equal(0, Total(app.Do("show")));

        // Each command replies with its result word, and the rejection carries its comment text.
        Assert.Equal("validated", LogbookServerHost.Command(app.Accounts, $"validate {validated}"));
        Assert.Equal("rejected", LogbookServerHost.Command(app.Accounts, $"reject {rejected} Odometer does not match"));
        CloseMenuOver(app, "Trips");
        await Until(app, async () => (await app.Rows<Trip>()).Count(t => t.Validated || t.Rejected) == 2);

        var trips = (await app.Rows<Trip>()).ToDictionary(t => t.ItemGuid);
        // The validated 90-minute trip with trainer Dad is credited in full.
        Assert.Equal((true, false, 90), (trips[validated].Validated, trips[validated].Rejected, trips[validated].TotalCreditedMinutes));
        Assert.Equal((true, "Odometer does not match"), (trips[rejected].Rejected, trips[rejected].SupervisorComment));
        // Once answered, the validation rows are gone both locally and on the server.
        Assert.Empty(await app.Rows<TripValidation>());
        Assert.Empty(app.Ann.Rows["TripValidation"]);
        app.Do("tap Approved");
        Assert.Contains("Brisbane - Ipswich", app.WaitFor("Brisbane - Ipswich"));
        app.Do("tap Rejected");
        var rejectedTab = app.WaitFor("Brisbane - Logan");
        Assert.Contains("Brisbane - Logan", rejectedTab);
        Assert.DoesNotContain("Brisbane - Ipswich", rejectedTab);
        app.Do("menu Summary");
        // Waits for the dashboard text to show 4 before parsing it.
        Assert.Equal(4, Total(app.WaitFor("4\n    Total")));
    }

    [Fact]
    public async Task A_second_phone_logging_in_gets_the_trips_the_first_synced_and_validated()
    {
        using var first = SignIn();
        var trip = await AddTrip(first);
        CloseMenuOver(first, "Summary");
        await Until(first, () => Task.FromResult(OnServer(first, "Trip") == 1));
        LogbookServerHost.Command(first.Accounts, $"validate {trip}");
        first.Do("menu Trips");
        first.Do("tap 1"); // the resync button
        await Until(first, async () => (await first.Rows<Trip>()).Single().Validated);
        first.Do("menu Summary");
        Assert.Equal(4, Total(first.WaitFor("4\n    Total")));
        // Disposing the first device leaves only the server accounts for the second app to read.
        first.Device.Dispose();

        using var second = SignIn(first);
        Assert.Equal(4, Total(second.WaitFor("4\n    Total")));
        // The second phone gets the credited minutes from the server, without working them out
        // again.
        Assert.Equal(90, (await second.Rows<Trip>()).Single().TotalCreditedMinutes);
        second.Do("menu Trips");
        second.Do("tap Approved");
        Assert.Contains("Brisbane - Ipswich", second.WaitFor("Brisbane - Ipswich"));
    }

    [Fact]
    public async Task Without_network_sync_changes_nothing_and_the_resync_buttons_say_so()
    {
        using var app = SignIn();
        await AddTrip(app);
        // With the network off, each sync attempt below must change nothing.
        app.Do("network off");

        CloseMenuOver(app, "Summary");
        app.Do("tap 1"); // the resync button
        Assert.Contains(CommonResources.InternetOutageMessage, app.WaitFor(CommonResources.InternetOutageMessage));
        app.Do("answer OK");
        app.Do("menu Trips");
        app.Do("tap 1");
        Assert.Contains(CommonResources.InternetOutageMessage, app.WaitFor(CommonResources.InternetOutageMessage));
        app.Do("answer OK");
        // A refused sync does not leave the service marked busy.
        Assert.False(app.Get<ISyncService>().SyncInProgress);

        Assert.False((await app.Rows<Trip>()).Single().HasSyncOccured);
        Assert.Equal(0, OnServer(app, "Trip"));
        app.Do("network on");
        CloseMenuOver(app, "Trips");
        // Once the network is back, closing the menu over the trip list sends the trip.
        await Until(app, () => Task.FromResult(OnServer(app, "Trip") == 1));
    }

    [Fact]
    public async Task Changes_go_up_in_batches_that_end_with_the_table_passing_50()
    {
        using var app = SignIn();
        var db = await app.Get<Core.Database.ILogbookDatabase>().GetDbConnectionAsync();
        // Inserting into the database directly skips the repositories, giving 51 unsynced
        // supervisors and 51 unsynced vehicles.
        await db.InsertAllAsync(Enumerable.Range(0, 51).Select(i => new Supervisor { ItemGuid = $"s{i}", DriverItemGuid = app.Ann.Id }));
        await db.InsertAllAsync(Enumerable.Range(0, 51).Select(i => new Vehicle { ItemGuid = $"v{i}", DriverItemGuid = app.Ann.Id }));
        var sync = app.Get<ISyncService>();

        // A batch ends with the table that pushes it past 50. The 51 supervisors already pass 50,
        // so the first change set holds only those 51.
        Assert.Equal(51, (await sync.GetNextChangeSetAsync()).TotalChanges);
        Assert.True(await sync.PerformSyncAsync());
        Assert.Equal(51, OnServer(app, "Supervisor") + OnServer(app, "Vehicle"));
        // The second sync sends the 51 vehicles. The third finds nothing left and returns false.
        Assert.True(await sync.PerformSyncAsync());
        Assert.Equal((51, 51), (OnServer(app, "Supervisor"), OnServer(app, "Vehicle")));
        Assert.False(await sync.PerformSyncAsync());
    }

    [Fact]
    public async Task TripValidation_rows_are_always_sent_but_alone_never_start_a_sync()
    {
        using var app = SignIn();
        var validations = app.Get<IDriverDependentRepository<TripValidation>>();
        // tv1 is already marked synced, yet it is still included in the change set.
        await validations.AddAsync(new TripValidation { ItemGuid = "tv1", TripItemGuid = "t1", HasSyncOccured = true });
        await validations.AddAsync(new TripValidation { ItemGuid = "tv2", TripItemGuid = "t2" });
        var sync = app.Get<ISyncService>();

        var changeSet = await sync.GetNextChangeSetAsync();
        // Validation rows are not counted as changes, so the total stays 0 even though the output
        // lists both of them.
        Assert.Equal(0, changeSet.TotalChanges);
        Assert.Equal(2, JObject.Parse(changeSet.Output.Decompress())["TripValidation"].Count());
        // A change set with no counted changes is not sent unless force is set.
        Assert.False(await sync.PerformSyncAsync());
        Assert.Equal(0, OnServer(app, "TripValidation"));
        Assert.True(await sync.PerformSyncAsync(force: true));
        Assert.Equal(2, OnServer(app, "TripValidation"));
    }

    /// <summary>
    /// Validated trips with a driver trainer (or another supervisor) come to a new phone on login;
    /// credit covers the trainer's minutes up to 600 in all, the rest stays day time.
    /// </summary>
    [Theory]
    [InlineData("120", true, 120)]
    [InlineData("450 200", true, 600)]
    [InlineData("300 300 100", true, 600)]
    [InlineData("120", false, 0)]
    public async Task Driver_trainer_credit_is_capped_at_600_minutes(string tripMinutes, bool trainer, int credited)
    {
        using var app = new AppHarness();
        var ann = app.Register();
        // "450 200" becomes [450, 200]. With a trainer that totals 650, so 600 is credited and 50
        // stays as day minutes.
        var minutes = tripMinutes.Split(' ').Select(int.Parse).ToList();
        // The server rows are written as JSON before the first login, just as another phone would
        // have left them.
        ann.Rows["Supervisor"] = new() { ["s1"] = new JsonObject { ["ItemGuid"] = "s1", ["DriverItemGuid"] = ann.Id, ["IsDriverTrainer"] = trainer } };
        ann.Rows["Trip"] = minutes.Select((m, i) => new JsonObject
        {
            ["ItemGuid"] = $"t{i}", ["DriverItemGuid"] = ann.Id, ["SupervisorItemGuid"] = "s1", ["Completed"] = true, ["Validated"] = true,
            ["StartTripTime"] = Morning.AddDays(-i), ["EndTripTime"] = Morning.AddDays(-i).AddMinutes(m), ["TotalDayMinutes"] = m
        }).ToDictionary(t => (string)t["ItemGuid"]);

        app.LogIn();

        var trips = await app.Rows<Trip>();
        Assert.Equal(credited, trips.Sum(t => t.TotalCreditedMinutes));
        // Day and credited minutes always add back up to the trips' full length.
        Assert.Equal(minutes.Sum() - credited, trips.Sum(t => t.TotalDayMinutes));
    }
}
