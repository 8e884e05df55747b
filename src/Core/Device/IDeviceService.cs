/*
 * Supplies the platform's HTTP message handler and runs a given async function as a background
 * task.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace Logbook.MAUI.Core.Device;

public interface IDeviceService
{
    HttpMessageHandler GetNativeHttpMessageHandler();
    Task RunAsBackgroundSafeTaskAsync(Func<Task> function);
}
