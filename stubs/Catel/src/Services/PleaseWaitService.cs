// Stand-in for Catel's PleaseWaitService (Catel.Services), written for this project; holds only the members the project calls.
// Counts the pushes; while the count is above zero the application shows the wait cursor. Status texts go to the log.
using System.Windows.Input;
using Catel.Logging;

namespace Catel.Services
{
    public class PleaseWaitService : IPleaseWaitService
    {
        private static readonly ILog Log = LogManager.GetCurrentClassLogger();

        private readonly IDispatcherService _dispatcherService;
        private readonly object _lock = new object();
        private int _counter;
        private bool _isHidden;

        public PleaseWaitService(IDispatcherService dispatcherService)
        {
            Argument.IsNotNull(nameof(dispatcherService), dispatcherService);

            _dispatcherService = dispatcherService;
        }

        public int ShowCounter
        {
            get
            {
                lock (_lock)
                {
                    return _counter;
                }
            }
        }

        public void Push(string status = "")
        {
            lock (_lock)
            {
                _counter++;
                _isHidden = false;
            }

            UpdateStatus(status);
            Refresh();
        }

        public void Pop()
        {
            lock (_lock)
            {
                if (_counter > 0)
                {
                    _counter--;
                }
            }

            Refresh();
        }

        public void UpdateStatus(string status)
        {
            if (!string.IsNullOrWhiteSpace(status))
            {
                Log.Debug("Please wait: {0}", status);
            }
        }

        public void UpdateStatus(int currentItem, int totalItems, string statusFormat = "")
        {
            var status = string.IsNullOrEmpty(statusFormat) ? string.Empty : statusFormat.Replace("{0}", currentItem.ToString()).Replace("{1}", totalItems.ToString());
            Log.Debug("Please wait: {0} / {1} {2}", currentItem, totalItems, status);
        }

        public void Hide()
        {
            lock (_lock)
            {
                _isHidden = true;
            }

            Refresh();
        }

        public void Show(string status = "")
        {
            lock (_lock)
            {
                _isHidden = false;
                if (_counter == 0)
                {
                    _counter = 1;
                }
            }

            UpdateStatus(status);
            Refresh();
        }

        private void Refresh()
        {
            bool busy;
            lock (_lock)
            {
                busy = _counter > 0 && !_isHidden;
            }

            _dispatcherService.BeginInvoke(() => SetCursor(busy));
        }

        private static void SetCursor(bool busy) => Mouse.OverrideCursor = busy ? Cursors.Wait : null;
    }
}
