// Stand-in for Orc.Controls' log viewer listener, written for this project; holds only the members the project calls.
// Keeps the log entries written since it was added to the log manager.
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

        public void Write(ILog log, string message, LogEvent logEvent, object extraData, LogData logData, DateTime time)
        {
            lock (_lock)
            {
                _entries.Add(new LogEntry(log, message, logEvent, time));
                if (_entries.Count > MaximumEntries)
                {
                    _entries.RemoveAt(0);
                }
            }
        }

        public IEnumerable<LogEntry> GetLogEntries()
        {
            lock (_lock)
            {
                return _entries.ToArray();
            }
        }
    }
}
