using System.Text.Json;
using System.Text.RegularExpressions;
using DeviceHost;
using Logbook.MAUI.Core.Database.Repositories.Common;
using Logbook.MAUI.Core.Settings.Models;
using LogbookServer;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Device = DeviceHost.Device;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Logbook.MAUI.Tests;

/// <summary>
/// The app as a user runs it: the stand-in server in-process on a free loopback port and the app
/// built through MauiProgram on the device host, with its own data folder.
/// </summary>
public sealed class AppHarness : IDisposable
{
    readonly WebApplication _server;
    readonly bool _ownsServer;

    public Accounts Accounts { get; }
    public string ServerUrl { get; }
    public Device Device { get; private set; }

    public AppHarness(AppHarness serverOf = null)
    {
        if (serverOf != null)
        {
            Accounts = serverOf.Accounts;
            ServerUrl = serverOf.ServerUrl;
        }
        else
        {
            Accounts = new Accounts { Log = TextWriter.Null };
            _server = LogbookServerHost.Build(["--urls", "http://127.0.0.1:0"], Accounts);
            _server.StartAsync().GetAwaiter().GetResult();
            ServerUrl = _server.Urls.First();
            _ownsServer = true;
        }
        Start(Path.Combine(Path.GetTempPath(), "logbook-tests", Guid.NewGuid().ToString("N")));
    }

    /// <summary>Starts the app on a device whose data folder is given (a restart keeps it).</summary>
    public void Start(string dataFolder)
    {
        Mopups.Services.MopupService.Instance.PopAllAsync();
        Device = new Device(dataFolder);
        Device.Start(services => services.AddSingleton<IAppSettings>(new AppSettings { ApiBaseUri = ServerUrl }));
    }

    /// <summary>Quits the app and opens it again on the same device.</summary>
    public void Restart()
    {
        var folder = Device.DataFolder;
        Device.Dispose();
        Start(folder);
    }

    public string Do(string command) => Device.Do(command);

    /// <summary>
    /// Shows the screen until it contains the text (or, with present false, no longer does), for at
    /// most 40 looks: the app's database work runs off the UI thread, so a page may still be loading
    /// when a command returns.
    /// </summary>
    public string WaitFor(string text, bool present = true)
    {
        var screen = Do("show");
        for (var i = 0; i < 40 && screen.Contains(text) != present; i++)
            screen = Do("show");
        return screen;
    }

    /// <summary>Shows the screen until the condition holds, for at most 40 looks, as WaitFor does.</summary>
    public void Until(Func<bool> done)
    {
        for (var i = 0; i < 40 && !done(); i++)
            Do("show");
    }

    /// <summary>The number the screen gives the line that starts with the text.</summary>
    public static string Target(string screen, string line) => Regex.Match(screen, $@"\[(\d+)\] {Regex.Escape(line)}").Groups[1].Value;

    public T Get<T>() => Device.MauiApp.Services.GetRequiredService<T>();

    /// <summary>The app's rows of T's table.</summary>
    public Task<List<T>> Rows<T>() where T : class, new() => Get<IRepository<T>>().FindAsync(_ => true);

    /// <summary>
    /// Puts a row of the account's on the server, as if synced from another phone; a row without
    /// an ItemGuid gets a new one, which is returned.
    /// </summary>
    public static string Put(Account account, string table, object row)
    {
        var json = JsonSerializer.SerializeToNode(row).AsObject();
        json["ItemGuid"] ??= Guid.NewGuid().ToString();
        json["DriverItemGuid"] = account.Id;
        if (!account.Rows.TryGetValue(table, out var rows))
            account.Rows[table] = rows = new();
        rows[(string)json["ItemGuid"]] = json;
        return (string)json["ItemGuid"];
    }

    /// <summary>Registers an account on the server directly, as if made on another phone.</summary>
    public Account Register(string email = "ann@example.com", string password = "Secret123") =>
        Accounts.Register(new Account
        {
            Id = Guid.NewGuid().ToString(), FirstName = "Ann", LastName = "Lee", Email = email, Password = password,
            Mobile = "0412345678", Licence = "1234567", Dob = new DateTime(2008, 1, 2)
        });

    /// <summary>The account Register makes by default, as the server holds it.</summary>
    public Account Ann => Accounts.ByEmail("ann@example.com");

    /// <summary>Logs in through the login page and passes the safety notice.</summary>
    public string LogIn(string email = "ann@example.com", string password = "Secret123")
    {
        Do("tap Login");
        Do($"type Email {email}");
        Do($"type Password {password}");
        Do("tap Login");
        WaitFor("(Continue)");
        return Do("tap Continue");
    }

    public void Dispose()
    {
        Device?.Dispose();
        if (_ownsServer)
            _server.StopAsync().GetAwaiter().GetResult();
    }
}
