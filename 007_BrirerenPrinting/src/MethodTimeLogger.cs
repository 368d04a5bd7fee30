/*
 * Turns a method's measured run time into one debug log line, written through the logger of the
 * method's declaring type, with an optional message appended after a bar.
 */
using System;
using System.Reflection;
using Catel.Logging;

/// <summary>
/// This class logs the time taken to execute a method.
/// <para />
/// The log message looks like this:
/// [METHODTIMER] TypeName.MethodName took 'XXX' ms
/// </summary>
internal static class MethodTimeLogger
{
    #region Methods
    public static void Log(MethodBase methodBase, long milliseconds, string message)
    {
        // Methods with no declaring type are logged under object.
        Log(methodBase.DeclaringType ?? typeof(object), methodBase.Name, milliseconds, message);
    }

    public static void Log(Type type, string methodName, long milliseconds, string message)
    {
        if (type is null)
        {
            return;
        }

        // Runs reported as 0 milliseconds are dropped, so only measurable runs reach the log.
        if (milliseconds == 0)
        {
            return;
        }

        var timerText = "[METHODTIMER] " + type.Name + "." + methodName + " took '" + milliseconds.ToString(System.Globalization.CultureInfo.InvariantCulture) + "' ms";

        if (!string.IsNullOrWhiteSpace(message))
        {
            timerText += " | " + message;
        }

        var log = LogManager.GetLogger(type);
        log.Debug(timerText);
    }
    #endregion
}
