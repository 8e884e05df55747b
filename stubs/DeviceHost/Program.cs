// Stand-in for the Android device and its screen.
// Start: dotnet run --project stubs/DeviceHost [-- --data <folder>] [--server <url>]
// Type commands such as `tap Login`, `type Email ann@example.com`, `back`, `menu Trips`, `answer OK`, `show`, `quit`.
using Logbook.MAUI.Core.Settings.Models;
using Microsoft.Extensions.DependencyInjection;

string Option(string name) => args.SkipWhile(a => a != name).Skip(1).FirstOrDefault();

var device = new DeviceHost.Device(Option("--data") ?? "devicedata");
var server = Option("--server");
device.Start(server == null ? null : services => services.AddSingleton<IAppSettings>(new AppSettings { ApiBaseUri = server }));
Console.WriteLine(device.Do("show"));
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    if (line.Trim().Length == 0) continue;
    Console.WriteLine(device.Do(line));
}
device.Dispose();
