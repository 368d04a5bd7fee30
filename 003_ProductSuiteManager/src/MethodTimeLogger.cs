/*
 * Writes method timing results at debug level to the Catel logger of the method's declaring type.
 * The MethodBase overload forwards to the overload that takes a type and a method name.
 */
using System;
using System.Globalization;
using System.Reflection;
using Catel.Logging;

// ReSharper disable RedundantUsingDirective
// ReSharper disable PartialTypeWithSinglePart
// ReSharper disable RedundantNameQualifier
// ReSharper disable RedundantOverridenMember
// ReSharper disable UsePatternMatching
// ReSharper disable InconsistentNaming
// ReSharper disable CheckNamespace

internal static class MethodTimeLogger
{
    public static void Log(MethodBase methodBase, long milliseconds, string message)
    {
        // A method with no declaring type is logged under object, so the message reads
        // "Object.Name".
        Log(methodBase.DeclaringType ?? typeof(object), methodBase.Name, milliseconds, message);
    }

    public static void Log(Type type, string methodName, long milliseconds, string message)
    {
        if (type is null)
        {
            return;
        }

        // Zero-millisecond runs are never logged.
        if (milliseconds == 0)
        {
            return;
        }


        // Example: a 12 ms call to Load on Foo gives "[METHODTIMER] Foo.Load took '12' ms".
        // Invariant culture keeps the number free of culture-specific formatting.
        string logMessage = $"[METHODTIMER] {type.Name}.{methodName} took '{milliseconds.ToString(CultureInfo.InvariantCulture)}' ms";
        if (!string.IsNullOrWhiteSpace(message))
        {
            logMessage += $" | {message}";
        }
        
        var logger = LogManager.GetLogger(type);
        logger.Debug(logMessage);
    }
}
