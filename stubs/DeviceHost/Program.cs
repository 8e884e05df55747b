// Stand-in for the Android device and its screen. Start: dotnet run --project stubs/DeviceHost [-- --data <folder>]
// Type commands such as `tap Login`, `type Email ann@example.com`, `back`, `menu Trips`, `answer OK`, `show`, `quit`.
using DeviceHost;

var dataFolder = args.SkipWhile(a => a != "--data").Skip(1).FirstOrDefault() ?? "devicedata";
var device = new DeviceHost.Device(dataFolder);
device.Start();
Console.WriteLine(device.Do("show"));
if (Environment.GetEnvironmentVariable("HOSTDEBUG") != null) device.Ui.Invoke(() => { var sh = device.Window.Page as Shell; Console.WriteLine($"page={device.Window.Page} item={sh?.CurrentItem} cur={sh?.CurrentPage} loc={sh?.CurrentState?.Location}"); });
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    if (line.Trim().Length == 0) continue;
    Console.WriteLine(device.Do(line));
    if (Environment.GetEnvironmentVariable("HOSTDEBUG") != null) device.Ui.Invoke(() => { var sh = device.Window.Page as Shell; Console.WriteLine($"DBG item={sh?.CurrentItem} cur={sh?.CurrentPage} loc={sh?.CurrentState?.Location}"); });
}
device.Dispose();
