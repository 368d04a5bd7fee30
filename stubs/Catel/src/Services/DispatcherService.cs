// Stand-in for Catel's DispatcherService (Catel.Services), written for this project; holds only the members the project calls.
// Runs work on the WPF dispatcher of the application (or of the calling thread when there is none).
using System;
using System.Threading.Tasks;
using Catel.Windows.Threading;

namespace Catel.Services
{
    public class DispatcherService : IDispatcherService
    {
        /// <summary>
        /// This stub never reads onlyInvokeWhenNoAccess: on the dispatcher thread the action always
        /// runs directly, and from any other thread it waits on Dispatcher.Invoke. Catel passes the
        /// flag on, running the action directly only when it is set and otherwise calling
        /// Dispatcher.Invoke, which also runs it at once on the dispatcher thread.
        /// </summary>
        public void Invoke(Action action, bool onlyInvokeWhenNoAccess = false)
        {
            Argument.IsNotNull(nameof(action), action);

            var dispatcher = DispatcherHelper.CurrentDispatcher;
            if (dispatcher.CheckAccess())
            {
                action();
                return;
            }

            dispatcher.Invoke(action);
        }

        public Task InvokeAsync(Action action)
        {
            Argument.IsNotNull(nameof(action), action);

            var dispatcher = DispatcherHelper.CurrentDispatcher;
            if (dispatcher.CheckAccess())
            {
                action();
                return Task.CompletedTask;
            }

            return dispatcher.InvokeAsync(action).Task;
        }

        public Task<T> InvokeAsync<T>(Func<T> func)
        {
            Argument.IsNotNull(nameof(func), func);

            var dispatcher = DispatcherHelper.CurrentDispatcher;
            if (dispatcher.CheckAccess())
            {
                return Task.FromResult(func());
            }

            return dispatcher.InvokeAsync(func).Task;
        }

        public Task InvokeTaskAsync(Func<Task> func)
        {
            Argument.IsNotNull(nameof(func), func);

            var dispatcher = DispatcherHelper.CurrentDispatcher;
            return dispatcher.CheckAccess() ? func() : dispatcher.InvokeAsync(func).Task.Unwrap();
        }

        public Task<T> InvokeTaskAsync<T>(Func<Task<T>> func)
        {
            Argument.IsNotNull(nameof(func), func);

            var dispatcher = DispatcherHelper.CurrentDispatcher;
            return dispatcher.CheckAccess() ? func() : dispatcher.InvokeAsync(func).Task.Unwrap();
        }

        public void BeginInvoke(Action action, bool onlyBeginInvokeWhenNoAccess = false)
        {
            Argument.IsNotNull(nameof(action), action);

            var dispatcher = DispatcherHelper.CurrentDispatcher;
            if (onlyBeginInvokeWhenNoAccess && dispatcher.CheckAccess())
            {
                action();
                return;
            }

            dispatcher.BeginInvoke(action);
        }
    }
}
