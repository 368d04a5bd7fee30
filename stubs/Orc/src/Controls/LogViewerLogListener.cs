// Stand-in for Orc.Controls' log viewer listener, written for this project; holds only the members the project calls.
// Keeps the log entries written since it was added to the log manager, and tells of each new one.
using System;
using System.Collections.Generic;
using Catel.Logging;

namespace Orc.Controls
{
    public class LogViewerLogListener : ILogListener
    {
        private const int MaximumEntries = 10000;

        private readonly List<LogEntry> _entries = new List<LogEntry>();
        private readonly object _lock = new object();

        public bool IsDebugEnabled { get; set; } = true;

        /// <summary>
        /// Raised on the writing thread after an entry was kept.
        /// </summary>
        public event EventHandler<LogEntryEventArgs> LogEntryAdded;

        public void Write(ILog log, string message, LogEvent logEvent, object extraData, LogData logData, DateTime time)
        {
            var entry = new LogEntry(log, message, logEvent, time);
            lock (_lock)
            {
                _entries.Add(entry);
                if (_entries.Count > MaximumEntries)
                {
                    _entries.RemoveAt(0);
                }
            }

            LogEntryAdded?.Invoke(this, new LogEntryEventArgs(entry));
        }

        public IEnumerable<LogEntry> GetLogEntries()
        {
            lock (_lock)
            {
                return _entries.ToArray();
            }
        }
    }

    public class LogEntryEventArgs : EventArgs
    {
        public LogEntryEventArgs(LogEntry entry)
        {
            Entry = entry;
        }

        public LogEntry Entry { get; }
    }
}
