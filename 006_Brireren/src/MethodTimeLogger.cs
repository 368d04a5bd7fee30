/*
 * Writes a debug line with a method's elapsed time to the Catel logger of that method's declaring
 * type. The MethodBase overload falls back to object when there is no declaring type and forwards
 * to the Type overload.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using Catel.Logging;

internal static class MethodTimeLogger
{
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

        // Zero-millisecond timings are never logged, and a blank message adds no suffix.
        if (milliseconds == 0)
        {
            return;
        }

        var messageToLog = $"[METHODTIMER] {type.Name}.{methodName} took '{milliseconds.ToString(CultureInfo.InvariantCulture)}' ms";
        if (!string.IsNullOrWhiteSpace(message))
        {
            messageToLog = $"{messageToLog} | {message}";
        }
        var log = LogManager.GetLogger(type);
        log.Debug(messageToLog);
    }
}
