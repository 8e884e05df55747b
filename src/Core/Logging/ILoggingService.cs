/*
 * Logs named events and exceptions, each with optional string key-value parameters.
 */
using System.Collections.Generic;

namespace Logbook.MAUI.Core.Logging;

public interface ILoggingService
{
    void LogEvent(string eventName, IDictionary<string, string> parameters = null);
    void LogException(System.Exception exception, IDictionary<string, string> parameters = null);
}
