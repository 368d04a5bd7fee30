/*
 * Writes a debug log line with a method's elapsed time, skipping zero-millisecond timings.
 */
using Catel.Logging;
using System;
using System.Globalization;
using System.Reflection;

internal static class MethodTimeLogger
{
    #region Methods
    public static void Log(MethodBase methodBase, long milliseconds, string message)
    {
        // A method without a declaring type is logged under System.Object.
        Log(methodBase.DeclaringType ?? typeof(object), methodBase.Name, milliseconds, message);
    }

    public static void Log(Type type, string methodName, long milliseconds, string message)
    {
        if (type is null)
        {
            return;
        }

        // Zero-millisecond timings are dropped; for example, 12 ms for Foo.Bar logs "[METHODTIMER]
        // Foo.Bar took '12' ms".
        if (milliseconds == 0)
        {
            return;
        }

        var messageToLog = $"[METHODTIMER] {type.Name}.{methodName} took '{milliseconds.ToString(CultureInfo.InvariantCulture)}' ms";

        // A non-blank message is appended after " | ".
        if (!string.IsNullOrWhiteSpace(message))
        {
            messageToLog = $"{messageToLog} | {message}";
        }

        var log = LogManager.GetLogger(type);
        log.Debug(messageToLog);
    }
    #endregion
}
