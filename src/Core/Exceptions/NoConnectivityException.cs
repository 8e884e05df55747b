namespace Logbook.MAUI.Core.Exceptions;

/// <summary>
/// Raised when a server call is made while the device has no internet connection.
/// </summary>
public class NoConnectivityException : Exception
{
    public NoConnectivityException() : base("No internet connection.")
    {
    }
}
