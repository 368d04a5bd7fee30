// Stand-in for Catel's logging (Catel.Logging), written for this project; holds only the members
// the project calls. Messages are formatted only when format arguments are given, since messages
// may carry data values with braces.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

namespace Catel.Logging
{
    [Flags]
    public enum LogEvent
    {
        Debug = 1,
        Info = 2,
        Warning = 4,
        Error = 8,
        Status = 16
    }

    public class LogData : Dictionary<string, object>
    {
    }

    /// <summary>
    /// Catel's ILogListener also has switches for info, warning, error and status messages; this
    /// stub has only the debug switch, so every other level reaches every listener.
    /// </summary>
    public interface ILogListener
    {
        /// <summary>
        /// When false, the listener does not receive debug messages.
        /// </summary>
        bool IsDebugEnabled { get; set; }

        void Write(ILog log, string message, LogEvent logEvent, object extraData, LogData logData, DateTime time);
    }

    public interface ILog
    {
        string Name { get; }

        Type TargetType { get; }

        bool IsCatelLogging { get; }

        int IndentLevel { get; }

        void Indent();

        void Unindent();

        /// <summary>
        /// Catel's ILog also has a WriteWithData overload that takes an extra-data object; this
        /// stub has only the LogData one, so every listener gets null for extraData.
        /// </summary>
        void WriteWithData(string message, LogData logData, LogEvent logEvent);
    }

    public class Log : ILog
    {
        public Log(Type targetType)
        {
            TargetType = targetType;
            Name = targetType?.FullName ?? "Log";
        }

        public string Name { get; }

        public Type TargetType { get; }

        /// <summary>
        /// True for the loggers of Catel's own types.
        /// </summary>
        public bool IsCatelLogging => TargetType?.Namespace is { } ns && (ns == "Catel" || ns.StartsWith("Catel.", StringComparison.Ordinal));

        public int IndentLevel { get; private set; }

        public void Indent() => IndentLevel++;

        public void Unindent() => IndentLevel = Math.Max(0, IndentLevel - 1);

        public void WriteWithData(string message, LogData logData, LogEvent logEvent)
        {
            if (LogManager.IsDebugEnabled == false && logEvent == LogEvent.Debug)
            {
                return;
            }

            var text = new string(' ', IndentLevel * 2) + message;
            LogManager.Write(this, text, logEvent, logData);
        }
    }

    public static class LogManager
    {
        private static readonly Dictionary<Type, ILog> Loggers = new Dictionary<Type, ILog>();
        private static readonly List<ILogListener> Listeners = new List<ILogListener>();
        private static readonly object Lock = new object();

        public static bool? IsDebugEnabled { get; set; }

        /// <summary>
        /// When true, the listeners do not receive the messages of Catel's own loggers (the LogMessage event still does).
        /// </summary>
        public static bool? IgnoreCatelLogging { get; set; }

        /// <summary>
        /// Raised for every message written, after the listeners.
        /// </summary>
        public static event EventHandler<LogMessageEventArgs> LogMessage;

        public static ILog GetLogger(Type type)
        {
            lock (Lock)
            {
                type ??= typeof(object);
                if (!Loggers.TryGetValue(type, out var log))
                {
                    log = new Log(type);
                    Loggers[type] = log;
                }

                return log;
            }
        }

        public static ILog GetLogger<T>() => GetLogger(typeof(T));

        public static ILog GetCurrentClassLogger()
        {
            var frame = new StackFrame(1, false);
            return GetLogger(frame.GetMethod()?.DeclaringType);
        }

        public static IEnumerable<ILogListener> GetListeners()
        {
            lock (Lock)
            {
                return Listeners.ToArray();
            }
        }

        /// <summary>
        /// This stub adds a null listener without checking it, where Catel rejects one with an
        /// ArgumentNullException.
        /// </summary>
        public static void AddListener(ILogListener listener)
        {
            lock (Lock)
            {
                Listeners.Add(listener);
            }
        }

        public static void RemoveListener(ILogListener listener)
        {
            lock (Lock)
            {
                Listeners.Remove(listener);
            }
        }

        public static void ClearListeners()
        {
            lock (Lock)
            {
                Listeners.Clear();
            }
        }

        /// <summary>
        /// The listeners here write each message as it comes, so there is nothing left to flush.
        /// </summary>
        public static System.Threading.Tasks.Task FlushAllAsync() => System.Threading.Tasks.Task.CompletedTask;

        internal static void Write(ILog log, string message, LogEvent logEvent, LogData logData)
        {
            var time = DateTime.Now;
            if (!(log.IsCatelLogging && IgnoreCatelLogging == true))
            {
                foreach (var listener in GetListeners())
                {
                    // Only debug messages are filtered per listener here; Catel also checks each
                    // listener's switches for the other levels before writing to it.
                    if (logEvent == LogEvent.Debug && !listener.IsDebugEnabled)
                    {
                        continue;
                    }

                    listener.Write(log, message, logEvent, null, logData, time);
                }
            }

            LogMessage?.Invoke(null, new LogMessageEventArgs(log, message, null, logData, logEvent, time));
        }
    }

    public static class LogExtensions
    {
        public static void Debug(this ILog log, string messageFormat, params object[] args) => Write(log, LogEvent.Debug, null, messageFormat, args);

        public static void Debug(this ILog log, Exception exception, string messageFormat = "", params object[] args) => Write(log, LogEvent.Debug, exception, messageFormat, args);

        public static void DebugIfAttached(this ILog log, string messageFormat, params object[] args)
        {
            if (Debugger.IsAttached)
            {
                Write(log, LogEvent.Debug, null, messageFormat, args);
            }
        }

        public static void Info(this ILog log, string messageFormat, params object[] args) => Write(log, LogEvent.Info, null, messageFormat, args);

        public static void Info(this ILog log, Exception exception, string messageFormat = "", params object[] args) => Write(log, LogEvent.Info, exception, messageFormat, args);

        public static void Warning(this ILog log, string messageFormat, params object[] args) => Write(log, LogEvent.Warning, null, messageFormat, args);

        public static void Warning(this ILog log, Exception exception, string messageFormat = "", params object[] args) => Write(log, LogEvent.Warning, exception, messageFormat, args);

        public static void Error(this ILog log, string messageFormat, params object[] args) => Write(log, LogEvent.Error, null, messageFormat, args);

        public static void Error(this ILog log, Exception exception, string messageFormat = "", params object[] args) => Write(log, LogEvent.Error, exception, messageFormat, args);

        public static void Error(this ILog log, Exception exception) => Write(log, LogEvent.Error, exception, string.Empty, Array.Empty<object>());

        public static void ErrorWithData(this ILog log, string message, LogData logData) => log.WriteWithData(message, logData, LogEvent.Error);

        public static void WarningWithData(this ILog log, string message, LogData logData) => log.WriteWithData(message, logData, LogEvent.Warning);

        public static void InfoWithData(this ILog log, string message, LogData logData) => log.WriteWithData(message, logData, LogEvent.Info);

        public static TException ErrorAndCreateException<TException>(this ILog log, string messageFormat, params object[] args)
            where TException : Exception
        {
            var message = Format(messageFormat, args);
            Write(log, LogEvent.Error, null, message, Array.Empty<object>());
            return CreateException<TException>(message, null);
        }

        public static TException ErrorAndCreateException<TException>(this ILog log, Exception innerException, string messageFormat, params object[] args)
            where TException : Exception
        {
            var message = Format(messageFormat, args);
            Write(log, LogEvent.Error, innerException, message, Array.Empty<object>());
            return CreateException<TException>(message, innerException);
        }

        private static TException CreateException<TException>(string message, Exception innerException)
            where TException : Exception
        {
            var type = typeof(TException);
            if (innerException is not null && type.GetConstructor(new[] { typeof(string), typeof(Exception) }) is not null)
            {
                return (TException)Activator.CreateInstance(type, message, innerException);
            }

            if (type.GetConstructor(new[] { typeof(string) }) is not null)
            {
                return (TException)Activator.CreateInstance(type, message);
            }

            return (TException)Activator.CreateInstance(type);
        }

        private static string Format(string messageFormat, object[] args)
        {
            messageFormat ??= string.Empty;
            if (args is null || args.Length == 0)
            {
                return messageFormat;
            }

            return string.Format(CultureInfo.InvariantCulture, messageFormat, args);
        }

        private static void Write(ILog log, LogEvent logEvent, Exception exception, string messageFormat, object[] args)
        {
            var message = Format(messageFormat, args);
            if (exception is not null)
            {
                message = string.IsNullOrEmpty(message) ? exception.ToString() : $"{message} | {exception}";
            }

            log.WriteWithData(message, null, logEvent);
        }
    }
}
