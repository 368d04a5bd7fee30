/*
 * Writes a debug log line giving how long a method took, under the logger of the method's
 * declaring type. Calls that took zero milliseconds are skipped.
 */
using System;
using System.Globalization;
using System.Reflection;
using Catel.Logging;

internal static class MethodTimeLogger
{
    /// <summary>
    /// Uses typeof(object) when the method has no declaring type, so the type overload still logs
    /// instead of returning early.
    /// </summary>
    public static void Log(MethodBase methodBase, long milliseconds, string message)
    {
        Log(methodBase.DeclaringType ?? typeof(object), methodBase.Name, milliseconds, message);
    }

    public static void Log(Type type, string methodName, long milliseconds, string message)
    {
        if (type is null)
        {
            return;
        }

        if (milliseconds == 0L)
        {
            return;
        }

        // For example, 12 ms with message "rows" gives "[METHODTIMER] Validator.LoadData took '12'
        // ms | rows". The invariant culture keeps the number format the same on every machine.
        var textToLog = $"[METHODTIMER] {type.Name}.{methodName} took '{milliseconds.ToString(CultureInfo.InvariantCulture)}' ms";
        if (!string.IsNullOrWhiteSpace(message))
        {
            textToLog = $"{textToLog} | {message}";
        }

        var log = LogManager.GetLogger(type);
        log.Debug(textToLog);
    }
}
