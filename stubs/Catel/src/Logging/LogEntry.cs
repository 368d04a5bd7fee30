// Stand-in for Catel's LogEntry (Catel.Logging), written for this project; holds only the members the project calls.
using System;

namespace Catel.Logging
{
    public class LogEntry
    {
        public LogEntry(ILog log, string message, LogEvent logEvent, DateTime time)
        {
            Log = log;
            Message = message;
            LogEvent = logEvent;
            Time = time;
        }

        public ILog Log { get; }

        public string Message { get; }

        public LogEvent LogEvent { get; }

        public DateTime Time { get; }
    }
}
