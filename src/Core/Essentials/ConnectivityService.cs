using Microsoft.Maui.Networking;

namespace Logbook.MAUI.Core.Essentials;

/// <summary>
/// Connected means the device has internet access; changes are passed on as NetworkStatusChanged.
/// </summary>
public class ConnectivityService : IConnectivityService
{
    private readonly IConnectivity _connectivity;

    public event EventHandler<bool> NetworkStatusChanged;

    public ConnectivityService(IConnectivity connectivity)
    {
        _connectivity = connectivity;
        _connectivity.ConnectivityChanged += (_, _) => NetworkStatusChanged?.Invoke(this, IsConnected);
    }

    public bool IsConnected => _connectivity.NetworkAccess == NetworkAccess.Internet;
}
