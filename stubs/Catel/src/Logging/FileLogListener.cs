// Stand-in for Catel's FileLogListener (Catel.Logging), written for this project; holds only the members the project calls.
// Appends one line per message to a text file; nothing is buffered.
using System;
using System.Globalization;
using System.IO;

namespace Catel.Logging
{
    public class FileLogListener : ILogListener
    {
        private readonly object _lock = new object();

        public FileLogListener(string filePath)
        {
            Argument.IsNotNullOrWhitespace(nameof(filePath), filePath);

            FilePath = filePath;
        }

        public string FilePath { get; }

        public bool IsDebugEnabled { get; set; } = true;

        public void Write(ILog log, string message, LogEvent logEvent, object extraData, LogData logData, DateTime time)
        {
            var line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss:fff} => [{1}] [{2}] {3}{4}",
                time, logEvent.ToString().ToUpperInvariant(), log?.TargetType?.FullName, message, Environment.NewLine);

            lock (_lock)
            {
                try
                {
                    var directory = Path.GetDirectoryName(FilePath);
                    if (!string.IsNullOrEmpty(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }

                    File.AppendAllText(FilePath, line);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    // A log line that cannot be written is dropped; logging it would write here again.
                }
            }
        }
    }
}
