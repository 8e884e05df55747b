using Logbook.MAUI.Core.Device;

namespace Logbook.MAUI.Droid.Services;

/// <summary>
/// Service class that provides information about the current device.
/// </summary>
public class DeviceServiceDroid : IDeviceService
{
    /// <summary>
    /// Gets the native HTTP message handler for the current platform.
    /// </summary>
    /// <returns>A <see cref="HttpMessageHandler"/> instance that is specific to the Android platform.</returns>
    public HttpMessageHandler GetNativeHttpMessageHandler()
    {
        return new Xamarin.Android.Net.AndroidMessageHandler();
    }

    /// <inheritdoc/>
    public async Task RunAsBackgroundSafeTaskAsync(Func<Task> function)
    {
        // A null function does nothing and completes.
        if (function == null)
        {
            return;
        }
        // Runs the function as given, awaited directly.
        await function();
    }    
}
