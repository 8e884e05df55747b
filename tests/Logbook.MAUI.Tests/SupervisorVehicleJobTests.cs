/*
 * Drives the supervisor and vehicle screens through the harness's text commands ("menu", "tap",
 * "type", "answer") and checks three things: the rendered screen text, the local database rows,
 * and the rows the account holds on the server. The helpers put server rows on the account, either
 * before the first login or before a resync. They also build each row as a table name paired with
 * an anonymous object. Delete and Star read the numbered tap target of a row's swipe or star icon
 * out of the screen text. Each test builds its own signed-in app and waits on screen text, because
 * loading and sync finish asynchronously.
 */
using System.Text.RegularExpressions;
using Logbook.MAUI.Core.Database.Models;
using Logbook.MAUI.Core.Messenger;
using Logbook.MAUI.Core.Messenger.Messages;
using Logbook.MAUI.Features.Supervisor.Resources;
using Logbook.MAUI.Features.Vehicle.Resources;
using LogbookServer;

namespace Logbook.MAUI.Tests;

/// <summary>
/// The supervisor and vehicle jobs through the screen: the flyout's Supervisors and Vehicles pages
/// of a signed-in driver, on the stand-in server.
/// </summary>
public class SupervisorVehicleJobTests
{
    /// <summary>
    /// Starred compares the colour that Star captures with this constant, so any other colour, or
    /// none, counts as unstarred.
    /// </summary>
    const string YellowStar = "#FBC839";

    /// <summary>Ann signs up with these rows already on the server (as from another phone) and logs in.</summary>
    static AppHarness SignIn(params (string Table, object Row)[] rows)
    {
        // The rows are put on the account between Register and LogIn, so the first login already
        // finds them. The edit and delete tests rely on this and never resync.
        var app = new AppHarness();
        Put(app.Register(), rows);
        app.LogIn();
        return app;
    }

    /// <summary>
    /// Puts each (table, row) pair on the account in the given order. With no pairs it does
    /// nothing. When called after login, the rows appear only after a resync.
    /// </summary>
    static void Put(Account account, params (string Table, object Row)[] rows)
    {
        foreach (var (table, row) in rows)
            AppHarness.Put(account, table, row);
    }

    /// <summary>
    /// The alias is used as both first name and alias, and every supervisor gets the same last
    /// name, licence, place, email and phone.
    /// </summary>
    static (string, object) SupervisorRow(string guid, string alias, bool trainer = false, bool favourite = false) =>
        ("Supervisor", new
        {
            ItemGuid = guid, FirstName = alias, LastName = "Lee", Alias = alias, IsDriverTrainer = trainer, IsFavourite = favourite,
            LicenceNumber = "L1", PlaceOfIssue = "NSW", EmailAddress = "sup@example.com", PhoneNumber = "0411222333"
        });

    /// <summary>
    /// The plate is the guid upper-cased, for example "abc1" becomes "ABC1", so seeded vehicles
    /// never share a plate.
    /// </summary>
    static (string, object) VehicleRow(string guid, string name, bool favourite = false) =>
        ("Vehicle", new { ItemGuid = guid, Name = name, NumberPlate = guid.ToUpperInvariant(), IsFavourite = favourite });

    /// <summary>
    /// Each call makes a completed trip with a fresh guid that points at a supervisor and a
    /// vehicle. The other guid ("v", "s") does not have to match a seeded row. Such a trip is what
    /// makes deleting its supervisor or vehicle be refused.
    /// </summary>
    static (string, object) TripRow(string supervisor, string vehicle) =>
        ("Trip", new
        {
            ItemGuid = Guid.NewGuid().ToString(), SupervisorItemGuid = supervisor, VehicleItemGuid = vehicle, Completed = true,
            StartLocation = "Home", EndLocation = "Work", TravelDate = DateTime.Today,
            StartTripTime = DateTime.Today.AddHours(9), EndTripTime = DateTime.Today.AddHours(10)
        });

    /// <summary>The row's delete swipe comes before its name, its star after it.</summary>
    static string Delete(string screen, string name) =>
        Regex.Matches(screen[..screen.IndexOf(name)], @"\[(\d+)\] \(swipe\) Delete").Last().Groups[1].Value;

    /// <summary>
    /// Star matches the first "[n] (icon #colour)" at or after the name, while Delete takes the
    /// last "[n] (swipe) Delete" before it. In "[3] (swipe) Delete Bob [4] (icon #c)", Delete gives
    /// "3" and Star gives tap 4 with colour "#c". If the name is not on the screen, IndexOf returns
    /// -1 and the range conversion throws.
    /// </summary>
    static Match Star(string screen, string name) => Regex.Match(screen[screen.IndexOf(name)..], @"\[(\d+)\] \(icon (#\w+)\)");

    static bool Starred(string screen, string name) => Star(screen, name).Groups[2].Value == YellowStar;

    [Fact]
    public void Supervisor_list_shows_an_empty_message_then_all_or_trainers_with_the_favourite_first()
    {
        // With no seeded rows, the list opens on its empty message and the add button.
        using var app = SignIn();

        app.Do("menu Supervisors");
        var screen = app.WaitFor(SupervisorResources.ListNoSupervisorsText);
        Assert.Contains(SupervisorResources.ListNoSupervisorsText, screen);
        Assert.Contains($"({SupervisorResources.AddSupervisorButton})", screen);

        // These rows are put after login, so the open list shows them only once the resync below
        // has run.
        Put(app.Ann, SupervisorRow("s-amy", "Amy"), SupervisorRow("s-bea", "Bea", favourite: true),
            SupervisorRow("s-cy", "Cy", trainer: true), TripRow("s-amy", "v"));
        app.Do("tap 1"); // the resync button
        // Waits for Cy because the assertion below expects Cy to come last.
        screen = app.WaitFor("Cy");

        // The favourite Bea must come first, then Amy ahead of Cy.
        Assert.True(screen.IndexOf("Bea") < screen.IndexOf("Amy") && screen.IndexOf("Amy") < screen.IndexOf("Cy"), screen);
        app.Do($"tap {SupervisorResources.TabDriverTrainers}");
        // Switching tabs redraws the list, so the test waits for Amy to be gone. Only Cy is marked
        // as a trainer.
        screen = app.WaitFor("Amy", present: false);
        Assert.Contains("Cy", screen);
        Assert.DoesNotContain("Amy", screen);
        Assert.DoesNotContain("Bea", screen);
    }

    [Fact]
    public async Task Adding_a_supervisor_takes_three_steps_and_writes_an_unsynced_row_for_the_driver()
    {
        using var app = SignIn();
        app.Do("menu Supervisors");
        app.WaitFor(SupervisorResources.ListNoSupervisorsText);
        app.Do($"tap {SupervisorResources.AddSupervisorButton}");
        Assert.Contains("Adding a Supervisor", app.WaitFor("Adding a Supervisor"));

        // Continue with empty fields shows the name message and disables Next. From here each step
        // checks its own fields when Next is tapped.
        var screen = app.Do("tap Continue");
        Assert.Contains("(Next) disabled", screen);
        Assert.Contains(SupervisorResources.ValidationNameMessage, screen);
        app.Do("type First Bob");
        app.Do("type Last Smith");
        screen = app.Do("tap Next");
        Assert.Contains(SupervisorResources.ValidationLicenceMessage, screen);
        app.Do("type Licence L998877");
        app.Do("type State NSW");
        screen = app.Do("tap Next");
        Assert.Contains(SupervisorResources.ValidationEmailMessage, screen);
        // Typing the email alone brings up the mobile message at once, before any tap.
        screen = app.Do("type Email bob@example.com");
        Assert.Contains(SupervisorResources.ValidationMobileMessage, screen);
        app.Do("type Mobile 0411222333");
        app.Do("tap Save");
        // Save returns to the list, which then shows the alias built from the first and last
        // names.
        screen = app.WaitFor("Bob Smith");

        Assert.Contains("=== Supervisors ===", screen);
        Assert.Contains("Bob Smith", screen);
        var row = Assert.Single(await app.Rows<Supervisor>());
        // The new row belongs to the signed-in driver and stays unsynced until the next sync.
        Assert.Equal((app.Ann.Id, false), (row.DriverItemGuid, row.HasSyncOccured));
        Assert.Equal(("Bob Smith", "L998877", "NSW", "bob@example.com", "0411222333"),
            (row.Alias, row.LicenceNumber, row.PlaceOfIssue, row.EmailAddress, row.PhoneNumber));
    }

    [Fact]
    public async Task Editing_a_supervisor_changes_the_row_and_the_list()
    {
        using var app = SignIn(SupervisorRow("s-bob", "Bob"));
        app.Do("menu Supervisors");
        app.WaitFor("Bob");

        Assert.Contains(SupervisorResources.SupervisorDetailsPageTitle, app.Do("tap Bob"));
        app.Do("type Alias Uncle Bob");
        // The two Nexts step through the licence and contact steps, which the seeded row already
        // fills, so only the alias changes.
        app.Do("tap Next");
        app.Do("tap Next");
        app.Do("tap Save");
        var screen = app.WaitFor("Uncle Bob");

        Assert.Contains("Uncle Bob", screen);
        var row = Assert.Single(await app.Rows<Supervisor>());
        // Any edit marks the row unsynced again.
        Assert.Equal(("Uncle Bob", false), (row.Alias, row.HasSyncOccured));
    }

    [Fact]
    public async Task Deleting_a_supervisor_is_refused_while_trips_use_it_and_otherwise_reaches_the_server_on_the_next_sync()
    {
        using var app = SignIn(SupervisorRow("s-carol", "Carol"), SupervisorRow("s-bob", "Bob"), TripRow("s-carol", "v"));
        app.Do("menu Supervisors");
        var screen = app.WaitFor("Carol");

        // Both Delete calls use the screen captured before any tap, so they assume the refusal
        // leaves the tap numbers unchanged. Carol is refused because the seeded trip uses her.
        Assert.Contains(SupervisorResources.SupervisorCantDeleteAlertTitle, app.Do($"tap {Delete(screen, "Carol")}"));
        app.Do("answer OK");
        Assert.Contains(SupervisorResources.SupervisorDeleteConfirmationTitle, app.Do($"tap {Delete(screen, "Bob")}"));
        app.Do("answer Yes");
        screen = app.WaitFor("Bob", present: false);

        Assert.DoesNotContain("Bob", screen);
        Assert.Contains("Carol", screen);
        Assert.Equal("s-carol", Assert.Single(await app.Rows<Supervisor>()).ItemGuid);
        // A deletion removes the row locally and adds a DeletedItem with the item's guid and type.
        // It is sent on the next sync.
        var deleted = Assert.Single(await app.Rows<DeletedItem>());
        Assert.Equal(("s-bob", "Supervisor", false), (deleted.ItemGuid, deleted.ItemType, deleted.HasSyncOccured));

        app.Do("menu Summary");
        app.Do("flyout");
        app.Do("close"); // closing the menu over the dashboard syncs
        // The sync runs off the UI thread, so the test polls the server rows until Bob's row is
        // gone.
        app.Until(() => !app.Ann.Rows["Supervisor"].ContainsKey("s-bob"));

        Assert.Equal(["s-carol"], app.Ann.Rows["Supervisor"].Keys);
        // After the sync the DeletedItem stays in the local table, now marked synced.
        Assert.True(Assert.Single(await app.Rows<DeletedItem>()).HasSyncOccured);
    }

    [Fact]
    public async Task The_star_marks_one_supervisor_who_is_the_default_on_a_new_trip()
    {
        using var app = SignIn(SupervisorRow("s-amy", "Amy"), SupervisorRow("s-bob", "Bob", favourite: true));
        app.Do("menu Supervisors");
        var screen = app.WaitFor("Amy");
        // The seeded favourite shows the set colour before anything is tapped.
        Assert.True(Starred(screen, "Bob"));

        // The star's tap number comes from the screen shown before the tap.
        screen = app.Do($"tap {Star(screen, "Amy").Groups[1].Value}");

        Assert.True(Starred(screen, "Amy"));
        Assert.False(Starred(screen, "Bob"));
        // Exactly one supervisor stays a favourite: starring Amy cleared Bob.
        Assert.Equal(["s-amy"], (await app.Rows<Supervisor>()).Where(s => s.IsFavourite).Select(s => s.ItemGuid));
        app.Do("menu Trips");
        app.Do("tap 2"); // the add trip button
        // The new trip form picks the favourite by default. The \s+ allows whatever spacing the
        // layout puts between the label and the value.
        Assert.Matches(@"Supervisor\s+Amy", app.WaitFor("Amy"));
    }

    [Fact]
    public void Vehicle_list_shows_an_empty_message_then_the_vehicles_with_the_favourite_starred()
    {
        using var app = SignIn();

        app.Do("menu Vehicles");
        var screen = app.WaitFor(VehicleResources.NoVehicleMessage);
        Assert.Contains(VehicleResources.NoVehicleMessage, screen);
        Assert.Contains($"({VehicleResources.NoVehicleButton})", screen);

        // As with supervisors, these server rows only show after the resync below.
        Put(app.Ann, VehicleRow("abc1", "Hatch"), VehicleRow("ute1", "Ute", favourite: true));
        app.Do("tap 1"); // the resync button
        screen = app.WaitFor("Hatch");

        Assert.True(Starred(screen, "Ute"));
        Assert.False(Starred(screen, "Hatch"));
    }

    [Fact]
    public async Task Adding_a_vehicle_needs_a_plate_names_it_after_the_plate_and_asks_for_a_sync()
    {
        using var app = SignIn();
        var syncs = 0;
        var subscriber = new object();
        // Counts every SyncMessage sent while the test runs. GC.KeepAlive at the end keeps the
        // subscriber token reachable until after the count is checked.
        app.Get<IMessengerService>().Register<SyncMessage>(subscriber, (_, _) => syncs++);
        app.Do("menu Vehicles");
        app.WaitFor(VehicleResources.NoVehicleMessage);

        // The add button stays disabled until a number plate is typed. No name is needed.
        Assert.Contains($"({VehicleResources.AddVehicleButton}) disabled", app.Do($"tap {VehicleResources.NoVehicleButton}"));
        Assert.DoesNotContain("disabled", app.Do("type Number ABC123"));
        app.Do($"tap {VehicleResources.AddVehicleButton}");
        var screen = app.WaitFor("=== Vehicles ===");

        Assert.Contains("=== Vehicles ===", screen);
        Assert.Contains("ABC123", screen);
        var row = Assert.Single(await app.Rows<Vehicle>());
        // With no name typed, the name takes the plate's value.
        Assert.Equal(("ABC123", "ABC123", app.Ann.Id, false), (row.Name, row.NumberPlate, row.DriverItemGuid, row.HasSyncOccured));
        // Adding one vehicle sends exactly one sync request.
        Assert.Equal(1, syncs);
        GC.KeepAlive(subscriber);
    }

    [Fact]
    public async Task Editing_a_vehicle_stores_the_plate_and_name_to_sync()
    {
        using var app = SignIn(VehicleRow("car1", "Family car"));
        app.Do("menu Vehicles");
        app.WaitFor("Family car");

        Assert.Contains(VehicleResources.VehicleDetailsPageTitle, app.Do("tap Family car"));
        // Both the name (the Alias field) and the plate are replaced before the update.
        app.Do("type Alias Ute");
        app.Do("type Number UTE001");
        app.Do($"tap {VehicleResources.UpdateVehicleButton}");
        var screen = app.WaitFor("UTE001");

        // The list row shows the new name followed by the new plate.
        Assert.Matches(@"Ute\s+UTE001", screen);
        Assert.DoesNotContain("Family car", screen);
        var row = Assert.Single(await app.Rows<Vehicle>());
        Assert.Equal(("car1", "Ute", "UTE001", false), (row.ItemGuid, row.Name, row.NumberPlate, row.HasSyncOccured));
    }

    [Fact]
    public async Task Deleting_a_vehicle_is_refused_while_trips_use_it_and_otherwise_removes_it_after_confirming()
    {
        // The trip uses ute1, so Ute cannot be deleted. Hatch has no trips.
        using var app = SignIn(VehicleRow("ute1", "Ute"), VehicleRow("abc1", "Hatch"), TripRow("s", "ute1"));
        app.Do("menu Vehicles");
        var screen = app.WaitFor("Hatch");

        Assert.Contains(VehicleResources.VehicleDeleteError, app.Do($"tap {Delete(screen, "Ute")}"));
        app.Do("answer OK");
        // As with supervisors, both tap numbers come from the screen read before the refusal.
        Assert.Contains(VehicleResources.VehicleDeleteMessage, app.Do($"tap {Delete(screen, "Hatch")}"));
        app.Do("answer Yes");
        screen = app.WaitFor("Hatch", present: false);

        Assert.DoesNotContain("Hatch", screen);
        Assert.Contains("Ute", screen);
        Assert.Equal("ute1", Assert.Single(await app.Rows<Vehicle>()).ItemGuid);
        var deleted = Assert.Single(await app.Rows<DeletedItem>());
        // Deleting a vehicle records a DeletedItem of type "Vehicle" under its guid.
        Assert.Equal(("abc1", "Vehicle"), (deleted.ItemGuid, deleted.ItemType));
    }

    [Fact]
    public async Task Starring_a_vehicle_takes_the_star_from_the_previous_favourite()
    {
        using var app = SignIn(VehicleRow("ute1", "Ute", favourite: true), VehicleRow("abc1", "Hatch"));
        app.Do("menu Vehicles");
        var screen = app.WaitFor("Hatch");

        // Starring Hatch takes the star from Ute in the same step, without any confirmation.
        screen = app.Do($"tap {Star(screen, "Hatch").Groups[1].Value}");

        Assert.True(Starred(screen, "Hatch"));
        Assert.False(Starred(screen, "Ute"));
        var rows = await app.Rows<Vehicle>();
        Assert.Equal(["abc1"], rows.Where(v => v.IsFavourite).Select(v => v.ItemGuid));
        // Both rows changed, one gaining and one losing the favourite flag, so both are unsynced.
        Assert.All(rows, v => Assert.False(v.HasSyncOccured));
    }
}
