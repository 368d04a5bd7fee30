// Stand-in for Catel's dispatcher helpers (Catel.Windows.Threading), written for this project; holds only the members the project calls.
using System;
using System.Windows.Threading;

namespace Catel.Windows.Threading
{
    public static class DispatcherExtensions
    {
        /// <summary>
        /// Runs the action at once on the dispatcher's thread (returning null), else queues it there and returns the
        /// queued operation.
        /// </summary>
        public static DispatcherOperation BeginInvokeIfRequired(this Dispatcher dispatcher, Action action)
        {
            Argument.IsNotNull(() => action);

            if (dispatcher is null || dispatcher.CheckAccess())
            {
                action();
                return null;
            }

            return dispatcher.BeginInvoke(action);
        }
    }
}
