// Stand-in for Catel's dispatcher helpers (Catel.Windows.Threading), written for this project; holds only the members the project calls.
using System;
using System.Windows.Threading;

namespace Catel.Windows.Threading
{
    public static class DispatcherExtensions
    {
        /// <summary>
        /// Runs the action at once on the dispatcher's thread, else queues it there.
        /// </summary>
        public static void BeginInvokeIfRequired(this Dispatcher dispatcher, Action action)
        {
            Argument.IsNotNull(() => action);

            if (dispatcher is null || dispatcher.CheckAccess())
            {
                action();
                return;
            }

            dispatcher.BeginInvoke(action);
        }
    }
}
