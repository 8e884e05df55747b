using System.Text.Json.Nodes;
using Logbook.MAUI.Features.Dashboard.Views.Gauge;
using Logbook.MAUI.Features.Dashboard.Controls;
using Logbook.MAUI.Features.Dashboard.Pages;
using Microsoft.Maui.Controls;
namespace Logbook.MAUI.Tests;
public class Job8Scratch
{
    [Fact]
    public void Scratch()
    {
        using var app = new AppHarness();
        var a = app.Register();
        var sup = Guid.NewGuid().ToString();
        a.Rows["Supervisor"] = new() { [sup] = new JsonObject { ["ItemGuid"] = sup, ["DriverItemGuid"] = a.Id, ["FirstName"] = "Bob", ["Alias"] = "Dad" } };
        a.Rows["Trip"] = new();
        void Trip(DateTime start, int day, int dark)
        {
            var g = Guid.NewGuid().ToString();
            a.Rows["Trip"][g] = new JsonObject { ["ItemGuid"] = g, ["DriverItemGuid"] = a.Id, ["SupervisorItemGuid"] = sup,
                ["StartTripTime"] = start, ["EndTripTime"] = start.AddMinutes(day + dark), ["TravelDate"] = start,
                ["TotalDayMinutes"] = day, ["TotalDarkMinutes"] = dark, ["NightTravel"] = dark > 0, ["Completed"] = true,
                ["StartLocation"] = "A", ["FinishLocation"] = "B" };
            app.Accounts.Decide(g, null);
        }
        Trip(new DateTime(2026, 1, 1, 8, 0, 0), 150, 0);
        Trip(new DateTime(2026, 1, 2, 19, 0, 0), 0, 90);
        Console.WriteLine(app.LogIn());
        Console.WriteLine(app.Do("tap Day"));
        app.Device.Ui.Invoke(() =>
        {
            var page = (DashboardPage)((Shell)app.Device.Window.Page).CurrentPage;
            var vm = (DashboardPageViewModel)page.BindingContext;
            var lv = page.GetVisualTreeDescendants().OfType<ListView>().First(); var hdr = (View)lv.Header; var gv = hdr.GetVisualTreeDescendants().OfType<GaugeView>().First();
            var gcv = gv.GetVisualTreeDescendants().OfType<GaugeControlView>().First();
            var gc = gv.GetVisualTreeDescendants().OfType<GaugeControl>().First();
            Console.WriteLine($"VM {vm.CurrentHours} {vm.RequiredHours} GV {gv.CurrentHours} {gv.MaxHours} GCV {gcv.CurrentHours} {gcv.MaxHours} GC {gc.CurrentHours} {gc.MaxHours}");
            vm.CurrentHours = 7;
            Console.WriteLine($"VM {vm.CurrentHours} GV {gv.CurrentHours} GCV {gcv.CurrentHours} GC {gc.CurrentHours}");
            gv.CurrentHours = 9;
            Console.WriteLine($"VM {vm.CurrentHours} GV {gv.CurrentHours} GCV {gcv.CurrentHours} GC {gc.CurrentHours}");
            vm.CurrentHours = 5;
            Console.WriteLine($"VM {vm.CurrentHours} GV {gv.CurrentHours} GCV {gcv.CurrentHours} GC {gc.CurrentHours}");
        });
    }
}
