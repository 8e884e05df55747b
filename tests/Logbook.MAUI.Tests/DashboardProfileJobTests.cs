/*
 * Drives the app as a user does, through text commands on the device (tap, type, answer, menu,
 * back, show), and checks the rendered screen text together with the server's Account object and
 * the app's own services and rows. Driver seeds the server with an account, a supervisor, a
 * vehicle and trips, which the login's resync then brings into the app. WaitFor follows any
 * command whose effect can appear later, and Flat turns a screen into one line so labels and
 * numbers can be matched as a single string.
 */
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Logbook.MAUI.Core.Database.Models;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Extensions;
using Logbook.MAUI.Features.Common.Services;
using Logbook.MAUI.Features.Dashboard.Services;
using LogbookServer;

namespace Logbook.MAUI.Tests;

/// <summary>
/// The dashboard, its popups and the profile pages, used as a driver uses them: rows reach the app
/// from the server through the login's resync, and supervisors validate trips on the server.
/// </summary>
public class DashboardProfileJobTests
{
    /// <summary>
    /// A driver on the server with a supervisor, a vehicle and trips synced from another phone, one
    /// day apart from 1 Jan 2026 08:00; the supervisor has validated the ones marked so. Day trips
    /// go Home - Work, trips with dark minutes Home - Park.
    /// </summary>
    static Account Driver(AppHarness app, params (int Day, int Dark, bool Validated)[] trips)
    {
        // Registered with Register's defaults, which are the ones LogIn types.
        var driver = app.Register();
        // Binds Put to this driver; each call returns the row's ItemGuid, which the trips below
        // use to point at the supervisor and vehicle.
        string Add(string table, JsonObject row) => AppHarness.Put(driver, table, row);
        var supervisor = Add("Supervisor", new JsonObject { ["FirstName"] = "Bob", ["LastName"] = "Lee", ["Alias"] = "Dad" });
        var vehicle = Add("Vehicle", new JsonObject { ["Name"] = "Corolla", ["NumberPlate"] = "ABC123" });
        var start = new DateTime(2026, 1, 1, 8, 0, 0);
        foreach (var (day, dark, validated) in trips)
        {
            // A trip ends day plus dark minutes after it starts, and only trips with dark minutes
            // finish at Park, so "Home - Park" on screen picks out the night trips.
            var trip = Add("Trip", new JsonObject
            {
                ["SupervisorItemGuid"] = supervisor, ["VehicleItemGuid"] = vehicle, ["StartLocation"] = "Home",
                ["FinishLocation"] = dark > 0 ? "Park" : "Work", ["StartOdometer"] = 100, ["EndOdometer"] = 200,
                ["StartTripTime"] = start, ["EndTripTime"] = start.AddMinutes(day + dark), ["TravelDate"] = start,
                ["TotalDayMinutes"] = day, ["TotalDarkMinutes"] = dark, ["NightTravel"] = dark > 0, ["Completed"] = true
            });
            // Validation goes through the server's own command, as a supervisor's approval would.
            if (validated)
                LogbookServerHost.Command(app.Accounts, $"validate {trip}");
            // Each trip starts one day after the previous one.
            start = start.AddDays(1);
        }
        return driver;
    }

    /// <summary>The screen on one line, words single-spaced.</summary>
    static string Flat(string screen) => Regex.Replace(Regex.Replace(screen, @"\[\d+\] (▸)?", ""), @"\s+", " ");

    [Fact]
    public async Task Dashboard_shows_the_hours_and_counts_DashboardService_computes_and_opens_the_unapproved_trips()
    {
        using var app = new AppHarness();
        // Minutes: 150 day and 90 dark validated, 60 day not validated.
        Driver(app, (150, 0, true), (0, 90, true), (60, 0, false));

        app.LogIn();
        // Validated minutes are 150 + 90 = 240, which is 4 hours out of the 100 required.
        var screen = app.WaitFor("Total Hours: 4/100");
        var hours = await app.Get<IDashboardService>().GetHoursSummary();

        // 150 day minutes give 2 hours and 90 dark minutes 1 hour; TotalTrips is 2 of the three
        // trips, the unvalidated one being counted in UnValidatedTrips.
        Assert.Equal((4, 2, 1, 2, 1), (hours.TotalHours, hours.DayHours, hours.NightHours, hours.TotalTrips, hours.UnValidatedTrips));
        var flat = Flat(screen);
        // After the total label the screen shows the gauge's range, 0 to 100, then the hours and
        // leftover minutes.
        Assert.Contains($"{hours.TotalHours} Total {hours.DayHours} Day {hours.NightHours} Night " +
                        $"Total Hours: {hours.TotalHours}/{hours.TotalRequiredHours} 0 100 {hours.TotalHours} Hours 0 Minutes", flat);
        Assert.Contains($"{hours.UnValidatedTrips} Trips (not yet approved)", flat);
        Assert.Contains($"{hours.TotalSupervisors} Supervisors {hours.TotalTrips} Trips {hours.TotalVehicles} Vehicles", flat);
        // The login's resync sets the last sync to today.
        Assert.Contains($"Last Sync: {DateTime.Now:dd MMM yyyy}", flat);

        // Taps the number the screen gives just after the "not yet approved" label.
        screen = app.Do($"tap {Regex.Match(screen, @"Trips \(not yet approved\)\s+\[(\d+)\]").Groups[1].Value}");
        Assert.Contains("=== Trips ===", screen);
    }

    [Fact]
    public void Day_and_night_tabs_fill_the_gauge_and_list_their_approved_trips()
    {
        using var app = new AppHarness();
        // Minutes: 150 day and 90 dark validated, 45 day not validated.
        Driver(app, (150, 0, true), (0, 90, true), (45, 0, false));
        app.LogIn();
        app.WaitFor("Total Hours: 4/100");

        var day = Flat(app.Do("tap Day"));
        // 150 day minutes read as 2 hours 30 minutes on a gauge running from 0 to 100.
        Assert.Contains("Day: 2 0 100 2 Hours 30 Minutes", day);
        Assert.Contains("Home - Work", day);
        Assert.DoesNotContain("Home - Park", day);

        var night = Flat(app.Do("tap Night"));
        // 90 dark minutes read as 1 hour 30 minutes against a night target of 10 hours.
        Assert.Contains("Night: 1/10 0 10 1 Hours 30 Minutes", night);
        Assert.DoesNotContain("Home - Work", night);

        app.Do("tap Home - Park");
        // The night trip was validated on the server, so its detail page must say it is approved.
        Assert.Contains("=== TripDetailPage ===", app.WaitFor("This trip has been approved by your supervisor."));
    }

    [Fact]
    public void Safety_notice_comes_first_on_each_launch_and_going_back_logs_out()
    {
        using var app = new AppHarness();
        app.Register();

        // On the first login the notice comes first and Continue leads to the Summary.
        Assert.Contains("=== Summary ===", app.LogIn());
        app.Do("menu Profile");
        // Moving between menu pages must not bring the notice back.
        Assert.DoesNotContain("Safety Certificate", app.Do("menu Summary"));

        // The restart keeps the data folder; the login is typed by hand here so the notice can be
        // checked before it is passed.
        app.Restart();
        app.Do("tap Login");
        app.Do("type Email ann@example.com");
        app.Do("type Password Secret123");
        app.Do("tap Login");
        Assert.Contains("Safety Certificate", app.WaitFor("(Continue)"));

        // Going back from the notice is expected to return to the login page and clear the stored
        // user id.
        app.Do("back");
        Assert.Contains("=== LoginPage ===", app.WaitFor("=== LoginPage ==="));
        Assert.Null(app.Get<ISecureStorageService>().GetAsync("user_id").Result);
    }

    [Fact]
    public async Task Reached_target_offers_submitting_and_a_submitted_logbook_is_locked()
    {
        using var app = new AppHarness();
        // 5400 day and 600 dark minutes make 100 hours with 10 at night, the default targets seen
        // on the other dashboard tests.
        var driver = Driver(app, (5400, 600, true));
        app.LogIn();

        Assert.Contains("Target hours has been reached", app.WaitFor("Remind me in a week"));
        app.Do("tap Remind me in a week");
        // The stored reminder must lie a week ahead, at most 60 epoch units before a week from
        // this moment, since it was saved slightly earlier.
        Assert.InRange(app.Get<IPreferenceService>().SubmitLogbookReminder - DateTime.Now.AddDays(7).ToEpochTime(), -60, 0);

        app.Restart();
        app.LogIn();
        var screen = app.WaitFor("(There is an issue with your hours.");
        // With the reminder pending after the restart, the ready popup must not be offered again
        // and the hours prompt shows instead.
        Assert.False(app.Get<ILogbookService>().IsSubmitReadyPopUpViewReadyToShow());
        Assert.DoesNotContain("Remind me in a week", screen);

        app.Do("tap There is an issue with your hours.");
        Assert.Contains("Submit Your Logbook", app.WaitFor("Tap Continue to submit"));
        app.Do("tap Continue");
        Assert.Contains("The log book will now be submitted.", app.WaitFor("answer: Yes"));
        // Confirming starts the upload, which is expected to end in the success alert.
        app.Do("answer Yes");
        Assert.Contains("Hours update completed successfully", app.WaitFor("Hours update completed"));
        screen = app.Do("answer OK");

        // The submission must reach the server's account and lock the logbook in the app.
        Assert.True(driver.LogSubmitted);
        Assert.True(await app.Get<ILogbookService>().IsLogbookLocked());
        Assert.Contains("Congratulations. Your Hours have been successfully uploaded.", app.WaitFor("Congratulations"));
        // Tapping element 2, which otherwise opens the add choices, must give no action sheet once
        // the logbook is locked.
        Assert.DoesNotContain("action sheet", app.Do("tap 2"));
    }

    [Fact]
    public async Task App_messages_show_one_at_a_time_and_a_closed_one_is_not_shown_again()
    {
        using var app = new AppHarness();
        app.Register();
        // Two messages are created on the server before the login's resync.
        LogbookServerHost.Command(app.Accounts, "message Welcome | Thanks for using the logbook.");
        LogbookServerHost.Command(app.Accounts, "message Maintenance | The server is down on Sunday.");
        app.LogIn();

        Assert.Contains("Thanks for using the logbook.", app.WaitFor("=== AppMessagePopupPage ==="));
        // Closing the first popup shows the second one, not the Summary.
        Assert.Contains("The server is down on Sunday.", app.Do("tap OK"));
        Assert.Contains("=== Summary ===", app.Do("tap OK"));

        // Both messages are recorded as viewed, with ids 1 and 2, so none is left to show.
        Assert.Equal([1, 2], (await app.Rows<AppMessageView>()).Select(v => v.MessageId).Order());
        Assert.Empty(await app.Get<IDashboardService>().GetAppMessages());
    }

    [Theory]
    [InlineData("Trip", "AddTripPage")]
    [InlineData("Supervisor", "AddSupervisorInfoPage")]
    [InlineData("Vehicle", "AddVehiclePage")]
    public void Plus_opens_the_add_page_chosen(string choice, string page)
    {
        using var app = new AppHarness();
        app.Register();
        app.LogIn();

        // Element 2 on the Summary opens an action sheet with the three add choices and Cancel.
        Assert.Contains("answer: Trip | Supervisor | Vehicle | Cancel", app.Do("tap 2"));
        Assert.Contains($"=== {page} ===", app.Do($"answer {choice}"));
    }

    [Fact]
    public async Task Profile_update_reaches_the_server_the_local_row_and_the_menu()
    {
        using var app = new AppHarness();
        var driver = app.Register();
        app.LogIn();

        var screen = app.Do("menu Profile");
        Assert.Contains("Licence Number: \"1234567\"", screen);
        // The date of birth is shown day first.
        Assert.Contains("date: 02/01/2008", screen);
        Assert.Contains("Please enter a valid email address.", app.Do("type Email ann.example.com"));
        // With the email invalid the Update button stays disabled.
        Assert.Contains("(Update) disabled", app.Do("show"));

        app.Do("type Email annie@example.com");
        app.Do("type Re-enter annie@example.com");
        app.Do("type First Annie");
        app.Do("type Mobile 0499888777");
        app.Do("type Licence 7654321");
        // Target reads the numbers of the date field and the switch from the screen captured
        // before typing.
        app.Do($"type {AppHarness.Target(screen, "date:")} 03/04/2007");
        // The switch is expected to turn on odometer input, as checked later through
        // UseOdometerInput.
        app.Do($"tap {AppHarness.Target(screen, "switch")}");
        app.Do("tap Update");
        Assert.Contains("Your details have been updated.", app.WaitFor("answer: OK"));
        app.Do("answer OK");

        // The server's account must hold every changed field, the date typed day first.
        Assert.Equal(("Annie", "annie@example.com", "0499888777", "7654321", new DateTime(2007, 4, 3)),
            (driver.FirstName, driver.Email, driver.Mobile, driver.Licence, driver.Dob));
        var row = Assert.Single(await app.Rows<Profile>());
        Assert.Equal(("Annie", "7654321", new DateTime(2007, 4, 3)), (row.FirstName, row.LicenceNumber, row.DOB));
        // The flyout shows the new first name; close shuts it before the menu is used again.
        Assert.Contains("Annie Lee", app.Do("flyout"));
        app.Do("close");

        Assert.True(app.Get<IPreferenceService>().UseOdometerInput);
        app.Do("menu Summary");
        app.Do("tap 2");
        screen = app.Do("answer Trip");
        Assert.Contains("Start Odometer", screen);
        // With odometer input on, Add Trip shows the label only as text, never in the
        // parenthesised form a button has on the screen.
        Assert.DoesNotContain("(Start Odometer)", screen);
    }

    [Fact]
    public void Change_password_is_refused_with_a_wrong_old_one_and_done_with_the_right_one()
    {
        using var app = new AppHarness();
        var driver = app.Register();
        app.LogIn();
        app.Do("menu Profile");
        // Element 1 on Profile opens the action sheet that offers the account actions.
        app.Do("tap 1");
        app.Do("answer Change Password");

        app.Do("type Current Wrong1234");
        app.Do("type New NewSecret456");
        app.Do("tap Change Password");
        Assert.Contains("Your password could not be changed.", app.WaitFor("answer: OK"));
        // A refused change must leave the server's password as it was.
        Assert.Equal("Secret123", driver.Password);

        app.Do("answer OK");
        // Only the current password is retyped; the new one is still in its field from the first
        // try.
        app.Do("type Current Secret123");
        app.Do("tap Change Password");
        Assert.Contains("Your password has been changed.", app.WaitFor("answer: OK"));
        Assert.Equal("NewSecret456", driver.Password);
    }

    [Fact]
    public async Task Fewer_hours_replace_the_target_extra_hours_add_to_it_and_the_change_syncs()
    {
        using var app = new AppHarness();
        var driver = app.Register();
        app.LogIn();

        string ChangeHours(string reason, int total, int night)
        {
            app.Do("menu Profile");
            app.Do("tap 1");
            app.Do("answer Change Hours");
            app.Do($"tap {reason}");
            app.Do("type 2 Told by the agency");
            app.Do($"type 4 {total}");
            app.Do($"type 6 {night}");
            app.Do("tap Update");
            return app.WaitFor("answer: OK");
        }

        // Fewer hours replace the target: 3 total and 1 night.
        Assert.Contains("Total Hours: 0/3, Night: 0/1 Hours", Flat(ChangeHours("Fewer hours required", 3, 1)));
        app.Do("answer OK");
        var adjustment = Assert.Single(await app.Rows<ManualAdjustment>());
        // Hours are stored in minutes: 3 give 180 and 1 gives 60.
        Assert.Equal((180, 60), (adjustment.RequiredTotalMinutes, adjustment.RequiredDarkMinutes));

        // Extra hours add to the current target: 3 + 2 = 5 total and 1 + 2 = 3 night.
        Assert.Contains("Total Hours: 0/5, Night: 0/3 Hours", Flat(ChangeHours("Extra hours required", 2, 2)));
        app.Do("answer OK");
        adjustment = Assert.Single(await app.Rows<ManualAdjustment>());
        // Still a single row, now 300 and 180 minutes, so the adjustment is updated rather than
        // appended.
        Assert.Equal((300, 180), (adjustment.RequiredTotalMinutes, adjustment.RequiredDarkMinutes));

        app.Do("tap 1");
        // Element 1 is tapped, then the test waits until no busy marker is left on screen before
        // reading the server.
        app.WaitFor("(busy:", present: false);
        Assert.Equal(300, (int)Assert.Single(driver.Rows["ManualAdjustment"].Values)["RequiredTotalMinutes"]);
    }

    [Fact]
    public void Email_progress_needs_the_password()
    {
        using var app = new AppHarness();
        var driver = app.Register();
        app.LogIn();
        app.Do("menu Profile");
        app.Do("tap 1");
        app.Do("answer Email Progress");

        app.Do("type Password wrong");
        app.Do("tap Send");
        // A wrong password gives the failure alert and sends no email.
        Assert.Contains("Your progress could not be emailed.", app.WaitFor("answer: OK"));
        app.Do("answer OK");
        app.Do("type Password Secret123");
        app.Do("tap Send");
        app.WaitFor("=== Profile ===");
        // Only the attempt with the right password counts on the server.
        Assert.Equal(1, driver.ProgressEmails);
    }

    [Fact]
    public void Delete_account_removes_it_on_the_server_and_logs_out()
    {
        using var app = new AppHarness();
        var driver = app.Register();
        app.LogIn();
        app.Do("menu Profile");
        app.Do("tap 1");
        app.Do("answer Delete Account");

        app.Do("type Reason Moving away");
        app.Do("type Password Secret123");
        app.Do("tap Delete Account");
        // The delete must be confirmed with Yes before it goes to the server.
        app.Do("answer Yes");
        app.WaitFor("=== LoginPage ===");

        // The account is gone from the server, and the reason is kept on the removed Account
        // object.
        Assert.Null(app.Accounts.ById(driver.Id));
        Assert.Equal("Moving away", driver.DeleteReason);
        Assert.Null(app.Get<ISecureStorageService>().GetAsync("user_id").Result);
    }
}
