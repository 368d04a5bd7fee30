// Stand-in for Orchestra's close application watcher base, written for this project; holds only the members the project calls.
// Every watcher created takes part, in the order created, when the close application service closes the application:
// first each PrepareClosingAsync, then each ClosingAsync. A watcher returning false stops the sequence, and then every
// watcher hears ClosingCanceled.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Catel.Logging;

namespace Orchestra
{
    public abstract class CloseApplicationWatcherBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(CloseApplicationWatcherBase));

        private static readonly List<CloseApplicationWatcherBase> Watchers = new List<CloseApplicationWatcherBase>();

        protected CloseApplicationWatcherBase()
        {
            lock (Watchers)
            {
                Watchers.Add(this);
            }
        }

        /// <summary>
        /// Returns false to keep the application open.
        /// </summary>
        protected virtual Task<bool> PrepareClosingAsync() => Task.FromResult(true);

        /// <summary>
        /// Returns false to keep the application open.
        /// </summary>
        protected virtual Task<bool> ClosingAsync() => Task.FromResult(true);

        protected virtual void ClosingCanceled()
        {
        }

        /// <summary>
        /// Runs the watchers; true when the application may close.
        /// </summary>
        internal static async Task<bool> RunClosingSequenceAsync()
        {
            CloseApplicationWatcherBase[] watchers;
            lock (Watchers)
            {
                watchers = Watchers.ToArray();
            }

            var canClose = await RunStepAsync(watchers, x => x.PrepareClosingAsync(), "preparing to close")
                && await RunStepAsync(watchers, x => x.ClosingAsync(), "closing");
            if (!canClose)
            {
                foreach (var watcher in watchers)
                {
                    watcher.ClosingCanceled();
                }
            }

            return canClose;
        }

        private static async Task<bool> RunStepAsync(CloseApplicationWatcherBase[] watchers, Func<CloseApplicationWatcherBase, Task<bool>> step, string stepName)
        {
            foreach (var watcher in watchers)
            {
                try
                {
                    if (!await step(watcher))
                    {
                        Log.Info("Watcher '{0}' canceled {1} the application", watcher.GetType().Name, stepName);
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "Watcher '{0}' failed while {1} the application", watcher.GetType().Name, stepName);
                    return false;
                }
            }

            return true;
        }
    }
}
