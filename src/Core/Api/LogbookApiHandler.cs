using Logbook.MAUI.Core.Essentials;
using Logbook.MAUI.Core.Exceptions;

namespace Logbook.MAUI.Core.Api;

/// <summary>
/// Stops every request with NoConnectivityException when the device is offline, and sends the
/// server key from the login reply back as the "X-K" header once one is stored.
/// </summary>
public class LogbookApiHandler : DelegatingHandler
{
    private readonly IConnectivityService _connectivityService;
    private readonly ISecureStorageService _secureStorageService;

    public LogbookApiHandler(IConnectivityService connectivityService,
        ISecureStorageService secureStorageService, HttpMessageHandler innerHandler) : base(innerHandler)
    {
        _connectivityService = connectivityService;
        _secureStorageService = secureStorageService;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request,
        CancellationToken cancellationToken)
    {
        if (!_connectivityService.IsConnected)
            throw new NoConnectivityException();

        var serverKey = await _secureStorageService.GetAsync("server_key");
        if (!string.IsNullOrEmpty(serverKey))
            request.Headers.Add("X-K", serverKey);

        return await base.SendAsync(request, cancellationToken);
    }
}
