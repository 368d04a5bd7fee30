// Stand-in for Catel's RollingInMemoryLogListener (Catel.Logging), written for this project; holds only the members the project calls.
// Keeps the newest messages in memory, oldest first; the oldest is dropped once the maximum is reached.
using System;
using System.Collections.Generic;

namespace Catel.Logging
{
    public class RollingInMemoryLogListener : ILogListener
    {
        private readonly Queue<LogEntry> _entries = new Queue<LogEntry>();
        private readonly object _lock = new object();
        private readonly int _maximumNumberOfLogEntries;

        public RollingInMemoryLogListener(int maximumNumberOfLogEntries = 250)
        {
            _maximumNumberOfLogEntries = Math.Max(1, maximumNumberOfLogEntries);
        }

        public bool IsDebugEnabled { get; set; } = true;

        public void Write(ILog log, string message, LogEvent logEvent, object extraData, LogData logData, DateTime time)
        {
            lock (_lock)
            {
                _entries.Enqueue(new LogEntry(log, message, logEvent, time));
                while (_entries.Count > _maximumNumberOfLogEntries)
                {
                    _entries.Dequeue();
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
