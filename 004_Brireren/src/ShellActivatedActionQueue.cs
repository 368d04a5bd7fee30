/*
 * Lets callers queue actions that run once the main window is activated. The activated window
 * passed to each callback is ignored.
 */
namespace Brireren
{
    using System;
    using System.Windows;
    using Catel;
    using Orchestra;

    public class ShellActivatedActionQueue : ApplicationWatcherBase
    {
        public void EnqueueAction(Action action)
        {
            Argument.IsNotNull(() => action);

            EnqueueShellActivatedAction(w =>
            {
                action();
            });
        }
    }
}
