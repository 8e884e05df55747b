/*
 * Writes events as Information entries and exceptions as Error entries on the injected logger. Any
 * parameters are flattened to one "key=value" string.
 */
using Microsoft.Extensions.Logging;

namespace Logbook.MAUI.Core.Logging;

/// <summary>
/// Writes events and exceptions, with their parameters, to the app's logger.
/// </summary>
public class LoggingService : ILoggingService
{
    private readonly ILogger<LoggingService> _logger;

    public LoggingService(ILogger<LoggingService> logger)
    {
        _logger = logger;
    }

    public void LogEvent(string eventName, IDictionary<string, string> parameters = null)
        => _logger.LogInformation("{EventName} {Parameters}", eventName, Format(parameters));

    /// <summary>
    /// exception?.Message lets a null exception through; the message is then null.
    /// </summary>
    public void LogException(System.Exception exception, IDictionary<string, string> parameters = null)
        => _logger.LogError(exception, "{Message} {Parameters}", exception?.Message, Format(parameters));

    /// <summary>
    /// A null dictionary gives an empty string. For example, one MethodName entry of DeleteAsync
    /// gives "MethodName=DeleteAsync".
    /// </summary>
    private static string Format(IDictionary<string, string> parameters)
        => parameters == null ? string.Empty : string.Join(", ", parameters.Select(p => $"{p.Key}={p.Value}"));
}
