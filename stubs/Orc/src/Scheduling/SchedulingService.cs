// Stand-in for Orc.Scheduling, written for this project; holds only the members the project calls.
// A timer set to the earliest task's start time runs every task that is due, on the synchronization
// context that started the service (the UI thread in the program) when there is one. A recurring
// task's clone is scheduled after its run. Tasks added while stopped wait for Start.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Catel;
using Catel.Logging;

namespace Orc.Scheduling
{
    public class SchedulingService : ISchedulingService, IDisposable
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(SchedulingService));

        private readonly List<IScheduledTask> _scheduledTasks = new List<IScheduledTask>();
        private readonly object _lock = new object();
        private readonly Timer _timer;
        private SynchronizationContext _synchronizationContext;
        private bool _isEnabled;

        public SchedulingService()
        {
            _timer = new Timer(OnTimerTick, null, Timeout.Infinite, Timeout.Infinite);
        }

        public void Start()
        {
            lock (_lock)
            {
                _synchronizationContext = SynchronizationContext.Current;
                _isEnabled = true;
            }

            Log.Debug("Started scheduling service");

            UpdateTimer();
        }

        public void Stop()
        {
            lock (_lock)
            {
                _isEnabled = false;
                _timer.Change(Timeout.Infinite, Timeout.Infinite);
            }

            Log.Debug("Stopped scheduling service");
        }

        public void AddScheduledTask(IScheduledTask scheduledTask)
        {
            Argument.IsNotNull(nameof(scheduledTask), scheduledTask);

            lock (_lock)
            {
                _scheduledTasks.Add(scheduledTask);
            }

            Log.Debug("Added scheduled task '{0}', starting at '{1}'", scheduledTask.Name, scheduledTask.Start);

            UpdateTimer();
        }

        public string GetSummary()
        {
            var summary = new StringBuilder();

            lock (_lock)
            {
                summary.AppendLine($"Scheduling service is {(_isEnabled ? "running" : "stopped")} with {_scheduledTasks.Count} scheduled task(s)");
                foreach (var scheduledTask in _scheduledTasks.OrderBy(x => x.Start))
                {
                    var recurring = scheduledTask.Recurring.HasValue ? $", recurring every {scheduledTask.Recurring.Value}" : string.Empty;
                    summary.AppendLine($"* {scheduledTask.Name}: starts at {scheduledTask.Start.ToString(CultureInfo.InvariantCulture)}{recurring}");
                }
            }

            return summary.ToString();
        }

        public void Dispose()
        {
            _timer.Dispose();
        }

        private void UpdateTimer()
        {
            lock (_lock)
            {
                if (!_isEnabled || _scheduledTasks.Count == 0)
                {
                    _timer.Change(Timeout.Infinite, Timeout.Infinite);
                    return;
                }

                var dueTime = _scheduledTasks.Min(x => x.Start) - DateTime.Now;
                if (dueTime < TimeSpan.Zero)
                {
                    dueTime = TimeSpan.Zero;
                }

                // The timer cannot wait longer than about 49 days at once; it is set again when it fires.
                var maximum = TimeSpan.FromDays(30);
                _timer.Change(dueTime > maximum ? maximum : dueTime, Timeout.InfiniteTimeSpan);
            }
        }

        private void OnTimerTick(object state)
        {
            List<IScheduledTask> dueTasks;
            SynchronizationContext synchronizationContext;

            lock (_lock)
            {
                if (!_isEnabled)
                {
                    return;
                }

                var now = DateTime.Now;
                dueTasks = _scheduledTasks.Where(x => x.Start <= now).ToList();
                foreach (var dueTask in dueTasks)
                {
                    _scheduledTasks.Remove(dueTask);
                }

                synchronizationContext = _synchronizationContext;
            }

            foreach (var dueTask in dueTasks)
            {
                if (synchronizationContext is null)
                {
                    _ = RunTaskAsync(dueTask);
                }
                else
                {
                    synchronizationContext.Post(x => _ = RunTaskAsync((IScheduledTask)x), dueTask);
                }
            }

            UpdateTimer();
        }

        private async Task RunTaskAsync(IScheduledTask scheduledTask)
        {
            Log.Debug("Running scheduled task '{0}'", scheduledTask.Name);

            try
            {
                await scheduledTask.InvokeAsync();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Scheduled task '{0}' failed", scheduledTask.Name);
            }

            if (scheduledTask.Recurring.HasValue)
            {
                AddScheduledTask(scheduledTask.Clone());
            }
        }
    }
}
