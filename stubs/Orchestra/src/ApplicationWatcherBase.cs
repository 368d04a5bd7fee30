// Stand-in for Orchestra's application watcher base, written for this project; holds only the members the project calls.
// Actions queued with EnqueueShellActivatedAction run, in the order queued, when the shell window is first activated
// (the shell service hands the shell over when it creates it); actions queued after that run at once on the shell's
// dispatcher. The queue is shared by all watchers.
using System;
using System.Collections.Generic;
using System.Windows;
using Catel;
using Catel.Logging;

namespace Orchestra
{
    public abstract class ApplicationWatcherBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ApplicationWatcherBase));

        private static readonly object SyncObj = new object();
        // Kept as Delegate and object so that creating a watcher does not need the WPF assemblies.
        private static readonly List<Delegate> PendingShellActivatedActions = new List<Delegate>();
        private static object _activatedShell;

        protected void EnqueueShellActivatedAction(Action<Window> action)
        {
            Argument.IsNotNull(nameof(action), action);

            Window shell;
            lock (SyncObj)
            {
                shell = _activatedShell as Window;
                if (shell is null)
                {
                    PendingShellActivatedActions.Add(action);
                    return;
                }
            }

            shell.Dispatcher.BeginInvoke(new Action(() => RunAction(action, shell)));
        }

        internal static void WatchShell(Window shell)
        {
            Argument.IsNotNull(nameof(shell), shell);

            shell.Activated += OnShellActivated;
            if (shell.IsActive)
            {
                OnShellActivated(shell, EventArgs.Empty);
            }
        }

        private static void OnShellActivated(object sender, EventArgs e)
        {
            var shell = (Window)sender;
            shell.Activated -= OnShellActivated;

            Delegate[] actions;
            lock (SyncObj)
            {
                _activatedShell = shell;
                actions = PendingShellActivatedActions.ToArray();
                PendingShellActivatedActions.Clear();
            }

            Log.Debug("Shell activated, running {0} queued actions", actions.Length);

            foreach (var action in actions)
            {
                RunAction((Action<Window>)action, shell);
            }
        }

        private static void RunAction(Action<Window> action, Window shell)
        {
            try
            {
                action(shell);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to run an action queued for the shell activation");
            }
        }
    }
}
