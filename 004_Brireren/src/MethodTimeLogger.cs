/*
 * Writes method timings to each method's own Catel logger at debug level, skipping calls that took
 * zero milliseconds.
 */
using System;
using System.Globalization;
using System.Reflection;
using Catel.Logging;

internal static class MethodTimeLogger
{
    #region Methods
    public static void Log(MethodBase methodBase, long milliseconds, string message)
    {
        // A method with no declaring type is logged under object instead of being dropped.
        Log(methodBase.DeclaringType ?? typeof(object), methodBase.Name, milliseconds, message);
    }

    public static void Log(Type type, string methodName, long milliseconds, string message)
    {
        if (type is null)
        {
            return;
        }

        if (milliseconds == 0)
        {
            return;
        }

        // Invariant culture keeps the number the same on every locale. For example, Bar on type
        // Foo taking 12 ms with message "x" gives "[METHODTIMER] Foo.Bar took '12' ms | x".
        var finalMessage = $"[METHODTIMER] {type.Name}.{methodName} took '{milliseconds.ToString(CultureInfo.InvariantCulture)}' ms";

        if (!string.IsNullOrWhiteSpace(message))
        {
            finalMessage += $" | {message}";
        }

        var logger = LogManager.GetLogger(type);
        logger.Debug(finalMessage);
    }
    #endregion
}
