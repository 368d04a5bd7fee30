// Stand-in for Catel's LogMessageEventArgs (Catel.Logging), written for this project; holds only the members the project calls.
// The arguments of LogManager.LogMessage: one written message.
using System;

namespace Catel.Logging
{
    public class LogMessageEventArgs : EventArgs
    {
        public LogMessageEventArgs(ILog log, string message, object extraData, LogData logData, LogEvent logEvent, DateTime time)
        {
            Log = log;
            Message = message;
            ExtraData = extraData;
            LogData = logData;
            LogEvent = logEvent;
            Time = time;
        }

        public ILog Log { get; }

        public string Message { get; }

        public object ExtraData { get; }

        public LogData LogData { get; }

        public LogEvent LogEvent { get; }

        public DateTime Time { get; }
    }
}
