// Stand-in for Orc.Controls' log viewer control, written for this project; holds only the members the project calls.
// A plain list of the entries of the registered log listener of the given type (a LogViewerLogListener), oldest first
// and newest last, that follows the new entries while it is shown.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Catel.Logging;

namespace Orc.Controls
{
    public class LogViewerControl : UserControl
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(LogViewerControl));

        public static readonly DependencyProperty LogListenerTypeProperty = DependencyProperty.Register(nameof(LogListenerType), typeof(Type),
            typeof(LogViewerControl), new PropertyMetadata(null, (sender, e) => ((LogViewerControl)sender).Attach()));

        private readonly ListBox _entries = new ListBox();
        private LogViewerLogListener _listener;

        public LogViewerControl()
        {
            Content = _entries;
            Loaded += (sender, e) => Attach();
            Unloaded += (sender, e) => Detach();
        }

        public Type LogListenerType
        {
            get { return (Type)GetValue(LogListenerTypeProperty); }
            set { SetValue(LogListenerTypeProperty, value); }
        }

        private void Attach()
        {
            Detach();
            if (!IsLoaded || LogListenerType is null)
            {
                return;
            }

            _listener = LogManager.GetListeners().OfType<LogViewerLogListener>().FirstOrDefault(x => LogListenerType.IsInstanceOfType(x));
            if (_listener is null)
            {
                Log.Warning("No log listener of type '{0}' is registered, the log viewer stays empty", LogListenerType.Name);
                return;
            }

            foreach (var entry in _listener.GetLogEntries())
            {
                Add(entry);
            }

            _listener.LogEntryAdded += OnLogEntryAdded;
        }

        private void Detach()
        {
            if (_listener is not null)
            {
                _listener.LogEntryAdded -= OnLogEntryAdded;
                _listener = null;
            }

            _entries.Items.Clear();
        }

        private void OnLogEntryAdded(object sender, LogEntryEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (ReferenceEquals(sender, _listener))
                {
                    Add(e.Entry);
                }
            }));
        }

        private void Add(LogEntry entry)
        {
            // Each entry becomes one plain text line with its time, level and log name, and every
            // entry is shown; this stub has no level filters and no text colouring, both of which
            // the Orc.Controls log viewer offers.
            var item = $"{entry.Time:yyyy-MM-dd HH:mm:ss.fff} {entry.LogEvent} {entry.Log?.Name}: {entry.Message}";
            _entries.Items.Add(item);
            _entries.ScrollIntoView(item);
        }
    }
}
