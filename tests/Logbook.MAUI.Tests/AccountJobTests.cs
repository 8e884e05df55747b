/*
 * Drives the app's account screens through AppHarness, whose text commands (tap, type, answer,
 * back, flyout, menu, network) return the screen as text. The commands run against the in-memory
 * LogbookServer reached through app.Accounts. Each test builds its own harness in a using block,
 * so no server, storage or database state carries from one test to the next. Assertions read that
 * screen text, the server's Account objects, the app's secure storage and preferences, and local
 * rows through app.Rows. Ann seeds a server account as if it had been synced from another phone.
 * Code reads emailed codes from the server's log, so a test must first point that log at a
 * StringWriter.
 */
using System.Text.RegularExpressions;
using Logbook.MAUI.Core.Database.Models;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Features.Common.Resources;
using Logbook.MAUI.Features.ForgotPassword.Resources;
using Logbook.MAUI.Features.Login.Resources;
using Logbook.MAUI.Features.Register.Resources;
using LogbookServer;

namespace Logbook.MAUI.Tests;

/// <summary>
/// The account jobs through the screen: start-up, login, register, password reset, logout, the
/// flyout and help, on the stand-in server.
/// </summary>
public class AccountJobTests
{
    /// <summary>Ann's account on the server with a supervisor, a vehicle, a 90-minute trip and an adjustment, as synced from another phone.</summary>
    static Account Ann(AppHarness app)
    {
        var ann = app.Register();
        // Rows go straight into the server account's store without the app seeing them; the login
        // test then expects each one to appear in the app's local tables after login.
        void Put(string table, object row) => AppHarness.Put(ann, table, row);
        // Yesterday from 9:00 to 10:30 is 90 minutes, which matches TotalDayMinutes; the flyout
        // test expects this single trip to show as 1 in the total hours text.
        var day = DateTime.Today.AddDays(-1);
        // The trip below refers to this supervisor as s1 and to the vehicle as v1; the login test
        // reads the alias Dad back from the local Supervisor row.
        Put("Supervisor", new { ItemGuid = "s1", FirstName = "Sam", LastName = "Day", Alias = "Dad" });
        Put("Vehicle", new { ItemGuid = "v1", Name = "Family car", NumberPlate = "ABC123" });
        Put("Trip", new
        {
            ItemGuid = "t1", SupervisorItemGuid = "s1", VehicleItemGuid = "v1", Completed = true, Validated = true,
            TravelDate = day, StartTripTime = day.AddHours(9), EndTripTime = day.AddHours(10.5), TotalDayMinutes = 90
        });
        // The login test expects RequiredTotalMinutes of 6000 in the single local ManualAdjustment
        // row.
        Put("ManualAdjustment", new { ItemGuid = "m1", RequiredTotalMinutes = 6000, RequiredDarkMinutes = 600 });
        return ann;
    }

    /// <summary>The code the server last "emailed" (printed to its log) for the address.</summary>
    static string Code(StringWriter log, string kind) => Regex.Matches(log.ToString(), $@"{kind} code for ann@example.com: (\d+)").Last().Groups[1].Value;

    /// <summary>
    /// Needs no account: a new harness opens on the start-up page, and each back returns to that
    /// page before the next button is tried.
    /// </summary>
    [Fact]
    public void Start_up_page_leads_to_the_terms_the_login_and_the_password_reset()
    {
        using var app = new AppHarness();

        var start = app.WaitFor("=== StartUpPage ===");
        // Register leads to the terms before any form, as the wait for Terms of Use shows.
        app.Do("tap Register");
        var terms = app.WaitFor("Terms of Use");
        app.Do("back");
        app.WaitFor("=== StartUpPage ===");
        app.Do("tap Login");
        var login = app.WaitFor("=== LoginPage ===");
        app.Do("back");
        app.WaitFor("=== StartUpPage ===");
        app.Do("tap Forgot your password?");
        var reset = app.WaitFor("=== PasswordResetPage ===");

        // Buttons appear in the screen text as their label in parentheses.
        Assert.Contains("(Register)", start);
        Assert.Contains("(Login)", start);
        Assert.Contains("Terms of Use", terms);
        Assert.Contains("=== LoginPage ===", login);
        Assert.Contains("(Request Code)", reset);
    }

    /// <summary>
    /// A wrong password and an empty email are tried before the real login, so the page must
    /// recover from both.
    /// </summary>
    [Fact]
    public async Task Login_checks_the_password_then_stores_the_account_and_brings_its_rows()
    {
        using var app = new AppHarness();
        var ann = Ann(app);
        app.Do("tap Login");
        app.Do("type Email ann@example.com");
        app.Do("type Password Wrong123");

        // The wrong password raises an alert carrying LoginResources.ValidationErrorText, and that
        // alert is answered before the form is used again.
        var wrong = app.Do("tap Login");
        app.Do("answer OK");
        // Type with no text clears the field; with the email empty, the Login button shows as
        // disabled and the page stays on LoginPage.
        app.Do("type Email");
        var empty = app.Do("tap Login");
        app.Do("type Email ann@example.com");
        app.Do("type Password Secret123");
        // Target picks the control described as switch off from the show listing; after it is
        // tapped, RememberUser is expected to be true.
        app.Do("tap " + AppHarness.Target(app.Do("show"), "switch off"));
        app.Do("tap Login");
        // The test waits for the Continue button instead of reading the screen at once; tapping
        // Continue then leads to the Summary dashboard.
        app.WaitFor("(Continue)");
        var dashboard = app.Do("tap Continue");

        Assert.Contains(LoginResources.ValidationErrorText, wrong);
        Assert.Contains("=== LoginPage ===", empty);
        Assert.Contains("(Login) disabled", empty);
        Assert.Contains("=== Summary ===", dashboard);
        Assert.Contains("Ann Lee", app.Do("flyout"));
        // The stored user_id and server_key must equal the account's Id and the ServerKey that the
        // server sent back in its X-K header.
        var storage = app.Get<ISecureStorageService>();
        Assert.Equal(ann.Id, await storage.GetAsync("user_id"));
        Assert.Equal(ann.ServerKey, await storage.GetAsync("server_key"));
        var preferences = app.Get<IPreferenceService>();
        Assert.True(preferences.RememberUser);
        Assert.Equal("yes", preferences.UsedAppBefore);
        Assert.Equal(("Ann Lee", "ann@example.com"), (preferences.UserName, preferences.EmailAddress));
        // Each row that Ann put on the server arrives exactly once in the local tables.
        Assert.Equal(ann.Id, Assert.Single(await app.Rows<Profile>()).ItemGuid);
        Assert.Equal("Dad", Assert.Single(await app.Rows<Supervisor>()).Alias);
        Assert.Equal("Family car", Assert.Single(await app.Rows<Vehicle>()).Name);
        Assert.Equal("t1", Assert.Single(await app.Rows<Trip>()).ItemGuid);
        Assert.Equal(6000, Assert.Single(await app.Rows<ManualAdjustment>()).RequiredTotalMinutes);
    }

    [Fact]
    public async Task Register_checks_the_email_code_steps_back_and_creates_the_account()
    {
        using var app = new AppHarness();
        // The server prints codes to Log instead of mailing them; pointing Log at this writer lets
        // Code find them. Code takes the last match, so the latest code printed for the address is
        // the one typed.
        var log = new StringWriter();
        app.Accounts.Log = log;
        app.Do("tap Register");
        app.Do("tap Accept");
        app.Do("tap Continue");
        app.Do("type Email ann@example.com");
        app.Do("type Re-enter ann@example.com");
        app.Do("type Password Secret123");
        app.Do("tap Next");

        // SendEmailCode draws codes from 100000 to 999999, so 000000 can never match, and the
        // screen shows the invalid-code message.
        app.Do("type Verification 000000");
        var wrongCode = app.Do("tap Verify");
        app.Do("answer OK");
        // Back from the code step returns to step one with the email still filled in. Because Code
        // reads the latest code printed, the code typed after Next is the current one.
        var stepOne = app.Do("back");
        app.Do("tap Next");
        app.Do("type Verification " + Code(log, "email"));
        app.Do("tap Verify");
        app.Do("type First Ann");
        app.Do("type Last Lee");
        // The date field is found through its date: label. The text 02/01/2008 is read day first,
        // which gives the 2 January 2008 asserted below.
        app.Do($"type {AppHarness.Target(app.Do("show"), "date:")} 02/01/2008");
        app.Do("tap Next");
        // Back from the last step must keep the name typed earlier, shown as First Name: "Ann".
        var stepTwo = app.Do("back");
        app.Do("tap Next");
        app.Do("type Licence 1234567");
        app.Do("type Mobile 0412345678");
        app.Do("tap Register");
        // Safety Certificate is the page reached once registration succeeds; the reset test waits
        // for it after logging in as well.
        var done = app.WaitFor("Safety Certificate");

        Assert.Contains(RegisterResources.StepEmailValidationInvalidCode, wrongCode);
        Assert.Contains("Email: \"ann@example.com\"", stepOne);
        Assert.Contains("First Name: \"Ann\"", stepTwo);
        Assert.Contains("Safety Certificate", done);
        var ann = app.Accounts.ByEmail("ann@example.com");
        Assert.Equal(("Ann", "Lee", new DateTime(2008, 1, 2), "1234567", "0412345678", "Secret123"),
            (ann.FirstName, ann.LastName, ann.Dob, ann.Licence, ann.Mobile, ann.Password));
        // Registration leaves the driver logged in: the user id is stored, and the terms accepted
        // at the first tap are saved against the new account's id.
        Assert.Equal(ann.Id, await app.Get<ISecureStorageService>().GetAsync("user_id"));
        Assert.Equal(ann.Id, Assert.Single(await app.Rows<TermsAcceptance>()).DriverItemGuid);
    }

    [Fact]
    public void A_reset_code_sets_the_new_password_to_log_in_with()
    {
        using var app = new AppHarness();
        var log = new StringWriter();
        app.Accounts.Log = log;
        // Register creates the account on the server directly, so only the reset itself goes
        // through the screens.
        app.Register();
        app.Do("tap Forgot your password?");
        app.Do("type Email ann@example.com");
        app.Do("tap Request Code");
        app.Do("answer OK");

        // The pattern matches SendResetCode's log line. ResetPassword removes a code when it is
        // used, so this code works only once.
        app.Do("type Code " + Code(log, "password reset"));
        app.Do("type New NewPass99");
        // The screen after Change Password shows the success alert over the login page. Answering
        // the alert leaves the login form ready for the new password.
        var changed = app.Do("tap Change Password");
        app.Do("answer OK");

        Assert.Contains(ForgotPasswordResources.PasswordChangedMessage, changed);
        Assert.Contains("=== LoginPage ===", changed);
        Assert.Equal("NewPass99", app.Accounts.ByEmail("ann@example.com").Password);
        app.Do("type Email ann@example.com");
        app.Do("type Password NewPass99");
        app.Do("tap Login");
        Assert.Contains("Safety Certificate", app.WaitFor("Safety Certificate"));
    }

    [Fact]
    public async Task Log_out_clears_the_driver_and_shows_login_but_only_warns_when_offline()
    {
        using var app = new AppHarness();
        Ann(app);
        app.LogIn();
        var storage = app.Get<ISecureStorageService>();
        var preferences = app.Get<IPreferenceService>();

        // With the network off, Log Out only warns: the stored user and the single trip are
        // checked below to be still there.
        app.Do("network off");
        app.Do("flyout");
        var offline = app.Do("tap Log Out");
        app.Do("answer OK");
        var keptUser = await storage.GetAsync("user_id");
        var keptTrips = (await app.Rows<Trip>()).Count;
        // Back online, the same tap clears secure storage, sets the name, email and status
        // preferences to empty strings rather than null, and empties every local table that the
        // login filled.
        app.Do("network on");
        app.Do("flyout");
        var loggedOut = app.Do("tap Log Out");

        Assert.Contains(CommonResources.NoInternetWarningHeading, offline);
        Assert.NotNull(keptUser);
        Assert.Equal(1, keptTrips);
        Assert.Contains("=== LoginPage ===", loggedOut);
        // The flyout menu must be closed when the login page appears.
        Assert.DoesNotContain("=== menu ===", loggedOut);
        Assert.Null(await storage.GetAsync("user_id"));
        Assert.Null(await storage.GetAsync("server_key"));
        Assert.Equal(("", "", ""), (preferences.UserName, preferences.EmailAddress, preferences.StatusText));
        Assert.Empty(await app.Rows<Profile>());
        Assert.Empty(await app.Rows<Supervisor>());
        Assert.Empty(await app.Rows<Vehicle>());
        Assert.Empty(await app.Rows<Trip>());
        Assert.Empty(await app.Rows<ManualAdjustment>());
    }

    [Fact]
    public void Flyout_shows_the_driver_and_total_hours_and_moves_between_pages()
    {
        using var app = new AppHarness();
        Ann(app);
        app.LogIn();

        // Flyout opens the menu with the driver's name and total hours; each menu command then
        // switches page and returns that page's heading.
        var menu = app.Do("flyout");

        Assert.Contains("Ann Lee", menu);
        Assert.Contains(string.Format(CommonResources.FlyoutTotalHoursText, 1), menu);
        Assert.Contains("=== Trips ===", app.Do("menu Trips"));
        Assert.Contains("=== Vehicles ===", app.Do("menu Vehicles"));
        Assert.Contains("=== Summary ===", app.Do("menu Summary"));
    }

    [Fact]
    public void Help_lists_the_tutorial_and_about_and_opens_each()
    {
        using var app = new AppHarness();
        Ann(app);
        app.LogIn();

        var help = app.Do("menu Help");
        var tutorial = app.Do("tap Tutorial");
        var back = app.Do("back");
        // About opens an alert titled with the app name and showing Version 1.0.0 (1), not a
        // separate page.
        var about = app.Do("tap About");

        Assert.Contains("Tutorial", help);
        Assert.Contains("About", help);
        Assert.Contains("=== TutorialPage ===", tutorial);
        Assert.Contains("=== Help ===", back);
        Assert.Contains($"--- alert: {CommonResources.AppName} ---", about);
        Assert.Contains("Version 1.0.0 (1)", about);
    }
}
