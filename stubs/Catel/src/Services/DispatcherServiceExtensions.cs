// Stand-in for Catel's dispatcher service extensions (Catel.Services), written for this project; holds only the members the project calls.
using System;

namespace Catel.Services
{
    public static class DispatcherServiceExtensions
    {
        public static void BeginInvokeIfRequired(this IDispatcherService dispatcherService, Action action)
            => dispatcherService.BeginInvoke(action, true);

        public static void InvokeIfRequired(this IDispatcherService dispatcherService, Action action)
            => dispatcherService.Invoke(action, true);
    }
}
