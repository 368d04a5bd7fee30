/*
 * Writes method timing messages to the debug log of the method's declaring type. Null types and
 * timings of zero milliseconds are skipped.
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
        // A method without a declaring type is logged under object.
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

        // Builds text such as "[METHODTIMER] Parser.Read took '12' ms". A bar and the message are
        // appended only when the message is not blank.
        var body = string.Format(CultureInfo.InvariantCulture, "[METHODTIMER] {2}.{1} took '{0}' ms", milliseconds, methodName, type.Name);
        if (!string.IsNullOrWhiteSpace(message))
        {
            body += $" | {message}";
        }

        var log = LogManager.GetLogger(type);
        log.Debug(body);
    }
    #endregion
}
