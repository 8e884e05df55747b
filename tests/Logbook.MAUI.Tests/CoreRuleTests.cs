/*
 * Tests single Core services on a fresh app per test: the sync service's change sets and reply
 * handling, trip storage scoped by driver, messenger registration and navigation parameters. Each
 * test opens its own AppHarness in a using, so it starts on an empty database. Services come from
 * the app's own container through Get.
 */
using Logbook.MAUI.Core.Database.Models;
using Logbook.MAUI.Core.Database.Repositories.Common;
using Logbook.MAUI.Core.Extensions;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Navigation;
using Logbook.MAUI.Core.Synchronisation.Services;
using Newtonsoft.Json.Linq;

namespace Logbook.MAUI.Tests;

/// <summary>
/// The Core rules the jobs rest on, on the app as MauiProgram joins it (a real SQLite file in the
/// device's temporary data folder).
/// </summary>
public class CoreRuleTests
{
    [Fact]
    public async Task A_change_set_carries_new_rows_and_deletions_through_Compress_and_Decompress()
    {
        using var app = new AppHarness();
        var vehicles = app.Get<IDriverDependentRepository<Vehicle>>();
        // The vehicle is marked as already synced before it is deleted; the test expects the
        // deletion to travel as a DeletedItem record and no Vehicle row to remain.
        var car = await vehicles.AddAsync(new Vehicle { ItemGuid = "car-1", DriverItemGuid = "ann", HasSyncOccured = true });
        // The non-ASCII start location checks that text comes through Compress and Decompress
        // unchanged.
        await app.Get<IDriverDependentRepository<Trip>>().AddAsync(new Trip { ItemGuid = "trip-1", DriverItemGuid = "ann", StartLocation = "Côte d’Azur ☀" });

        Assert.Equal(1, await vehicles.DeleteAsync(car));
        var changeSet = await app.Get<ISyncService>().GetNextChangeSetAsync();

        // The change set's output is compressed, so it is decompressed and parsed with Newtonsoft
        // before its tables are read by name.
        var json = JObject.Parse(changeSet.Output.Decompress());
        Assert.Equal("Côte d’Azur ☀", (string)json["Trip"][0]["StartLocation"]);
        var deleted = Assert.Single(json["DeletedItem"]);
        Assert.Equal(("car-1", "Vehicle"), ((string)deleted["ItemGuid"], (string)deleted["ItemType"]));
        Assert.Empty(json["Vehicle"]);
        // Two changes: the one trip row plus the one deletion record.
        Assert.Equal(2, changeSet.TotalChanges);
    }

    [Fact]
    public async Task A_sync_reply_with_only_rejections_marks_the_trip_rejected()
    {
        using var app = new AppHarness();
        // The trip's driver is stored as the signed-in user id before the reply is handled.
        await app.Get<Core.Essentials.ISecureStorageService>().SetAsync("user_id", "ann");
        await app.Get<IDriverDependentRepository<Trip>>().AddAsync(new Trip { ItemGuid = "t1", DriverItemGuid = "ann" });

        // The reply holds only a Rejections map from a trip's ItemGuid to the supervisor's
        // comment, compressed as it would arrive.
        await app.Get<ISyncService>().CompleteSyncAsync("{\"Rejections\":{\"t1\":\"Wrong car\"}}".Compress());

        var trip = Assert.Single(await app.Rows<Trip>());
        Assert.Equal((true, "Wrong car"), (trip.Rejected, trip.SupervisorComment));
    }

    [Fact]
    public async Task Trips_are_saved_by_ItemGuid_and_cleared_per_driver_without_recording_deletions()
    {
        using var app = new AppHarness();
        var trips = app.Get<IDriverDependentRepository<Trip>>();
        await trips.AddAsync(new Trip { ItemGuid = "t1", DriverItemGuid = "ann", StartLocation = "Home" });
        // A second add with the same ItemGuid is expected to replace the first, so only the later
        // start location is read back.
        await trips.AddAsync(new Trip { ItemGuid = "t1", DriverItemGuid = "ann", StartLocation = "Work" });
        await trips.AddAsync(new Trip { ItemGuid = "t2", DriverItemGuid = "bob" });

        Assert.Equal("Work", Assert.Single(await trips.FindAsync(t => t.DriverItemGuid == "ann")).StartLocation);

        // Clearing one driver's records must leave the other driver's trip and write nothing to
        // DeletedItem.
        await trips.DeleteDriverRecordsAsync("ann");

        Assert.Equal("t2", Assert.Single(await trips.QueryAsync("SELECT * FROM Trip")).ItemGuid);
        Assert.Equal(0, await trips.ScalarAsync("SELECT Count(*) FROM DeletedItem"));
    }

    [Fact]
    public void Registering_a_subscriber_again_replaces_its_handler()
    {
        using var app = new AppHarness();
        var messenger = app.Get<IMessengerService>();
        var subscriber = new object();
        var handled = new List<string>();

        messenger.Register<Ping>(subscriber, (_, _) => handled.Add("first"));
        // Same subscriber and message type as the line above, so only this handler should run, and
        // once.
        messenger.Register<Ping>(subscriber, (_, _) => handled.Add("second"));
        messenger.Send(new Ping());

        Assert.Equal(["second"], handled);
    }

    [Fact]
    public void Navigation_keeps_the_last_parameters_and_clears_them_when_none_are_passed()
    {
        using var app = new AppHarness();
        var navigation = app.Get<INavigationService>();

        // NavigateToAsync is started on the device's UI thread, and a show command follows before
        // any parameter is read.
        app.Device.Ui.Invoke(() => navigation.NavigateToAsync("//LoginPage",
            routeParameters: new Dictionary<string, object> { ["emailAddress"] = "ann@example.com" }));
        app.Do("show");

        Assert.Equal("ann@example.com", navigation.GetParameter<string>("emailAddress"));
        Assert.Null(navigation.GetParameter<string>("password"));
        // Asking for an int under a key that holds a string is expected to give the default 0.
        Assert.Equal(0, navigation.GetParameter<int>("emailAddress"));

        // Navigating with no parameters must drop those kept from the previous navigation.
        app.Device.Ui.Invoke(() => navigation.NavigateToAsync("//StartUpPage"));
        app.Do("show");

        Assert.Empty(navigation.RouteParameters);
        Assert.Null(navigation.GetParameter<string>("emailAddress"));
    }

    class Ping;
}
