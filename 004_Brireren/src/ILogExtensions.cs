/*
 * Writes debug log messages only when a debugger was attached at the moment this class was first
 * used.
 */
namespace Brireren
{
    using System.Diagnostics;
    using Catel.Logging;
    using JetBrains.Annotations;

    public static class ILogExtensions
    {
        /// <summary>
        /// Read once in the static constructor, so attaching a debugger later does not turn this
        /// logging on.
        /// </summary>
        private static readonly bool IsDebuggerAttached;

        static ILogExtensions()
        {
            IsDebuggerAttached = Debugger.IsAttached;
        }

        public static void DebugIfAttached(this ILog log, string message)
        {
            if (IsDebuggerAttached)
            {
                log.Debug(message);
            }
        }
    }
}
