using Logbook.MAUI.Core.Device;
using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Settings.Models;
using Microsoft.Extensions.DependencyInjection;
using Refit;

namespace Logbook.MAUI.Core.Api;

/// <summary>
/// Builds the ILogbookApi client: Refit's generated implementation over the platform's HTTP
/// handler, behind LogbookApiHandler, at the configured ApiBaseUri.
/// </summary>
public static class LogbookApiFactory
{
    public static ILogbookApi Create(IServiceProvider provider)
    {
        var handler = new LogbookApiHandler(
            provider.GetRequiredService<IConnectivityService>(),
            provider.GetRequiredService<ISecureStorageService>(),
            provider.GetRequiredService<IDeviceService>().GetNativeHttpMessageHandler());

        var client = new HttpClient(handler)
        {
            BaseAddress = new Uri(provider.GetRequiredService<IAppSettings>().ApiBaseUri)
        };

        // Refit wraps what the handler throws; the callers catch NoConnectivityException itself.
        return RestService.For<ILogbookApi>(client, new RefitSettings { TransportExceptionFactory = (_, exception, _) => exception });
    }
}
