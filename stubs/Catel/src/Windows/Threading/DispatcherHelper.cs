// Stand-in for Catel's DispatcherHelper (Catel.Windows.Threading), written for this project; holds only the members the project calls.
using System.Windows;
using System.Windows.Threading;

namespace Catel.Windows.Threading
{
    public static class DispatcherHelper
    {
        /// <summary>
        /// The dispatcher of the running application, or the one of the calling thread when there is no application.
        /// </summary>
        public static Dispatcher CurrentDispatcher => Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;
    }
}
