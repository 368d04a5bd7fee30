/*
 * Debounces an async callback on the WPF dispatcher. Every SheduleUpdateAsync call restarts a
 * DispatcherTimer, so a burst of calls ends in one callback, one interval after the last call.
 * With a debugger attached, the callback runs immediately instead.
 */
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Brireren.Sheduler
{
    public class DelayUpdateSheduler
    {
        /// <summary>
        /// Read once, when the type is initialized, so attaching a debugger later changes nothing.
        /// </summary>
        private static readonly bool IsDebuggerAttached = Debugger.IsAttached;

        private readonly System.Func<Task> _updateCallBack;
        private readonly DispatcherTimer _dispatcherTimer;

        /// <summary>
        /// Uses a default delay of 100 ms.
        /// </summary>
        public DelayUpdateSheduler(System.Func<Task> updateCallBack)
            : this(updateCallBack, 100)
        {

        }

        public DelayUpdateSheduler(System.Func<Task> updateCallBack, int intervalMilliseconds)
            : this(updateCallBack, System.TimeSpan.FromMilliseconds(intervalMilliseconds))
        {

        }

        public DelayUpdateSheduler(System.Func<Task> updateCallBack, System.TimeSpan timeInterval)
        {
            _updateCallBack = updateCallBack;

            _dispatcherTimer = new DispatcherTimer
            {
                Interval = timeInterval
            };

            _dispatcherTimer.Tick += OnDispatcherTimerTick;
        }

        public async Task SheduleUpdateAsync()
        {
            if (IsDebuggerAttached)
            {
                await _updateCallBack.Invoke();
            }
            else
            {
                // Stop then Start resets the countdown. With the default 100 ms, calls at 0, 60
                // and 120 ms fire once, at about 220 ms.
                _dispatcherTimer.Stop();
                _dispatcherTimer.Start();
            }
        }

        private async void OnDispatcherTimerTick(object sender, System.EventArgs e)
        {
            // Stopping first makes each scheduled update fire once instead of repeating every
            // interval.
            _dispatcherTimer.Stop();
            await _updateCallBack.Invoke();
        }
    }
}
