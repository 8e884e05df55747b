/*
 * Exposes network connectivity and raises an event carrying the new state.
 */
namespace Logbook.MAUI.Core.Essentials;

public interface IConnectivityService
{
    event EventHandler<bool> NetworkStatusChanged;
    bool IsConnected { get; }
}
