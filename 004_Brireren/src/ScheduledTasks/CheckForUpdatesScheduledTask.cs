/*
 * Runs the "Application.CheckForUpdates" command as a recurring task. The first run comes one
 * constructor interval after creation, then every five minutes.
 */
using System;
using System.Threading.Tasks;
using Catel;
using Catel.MVVM;
using Catel.Threading;
using Orc.Scheduling;

namespace Brireren.ScheduledTasks 
{
    public class CheckForUpdatesScheduledTask : ScheduledTaskBase
    {
        #region Constructors
        public CheckForUpdatesScheduledTask(TimeSpan interval, ICommandManager commandManager)
        {
            Argument.IsNotNull(() => commandManager);

            _commandManager = commandManager;

            Name = "Check for updates"; // Note: not localized since we cannot really localize scheduled tasks (if we want to be able to restore them)
            Start = DateTime.Now.Add(interval);
            // The recurrence is fixed at five minutes, whatever interval is passed in.
            Recurring = TimeSpan.FromMinutes(5);
        }
        #endregion

        #region Methods
        public override Task InvokeAsync()
        {
            var command = _commandManager.GetCommand("Application.CheckForUpdates");
            // If no command is registered under that name, nothing runs and the task still
            // completes.
            command?.Execute(null);

            return TaskHelper.Completed;
        }

        public override IScheduledTask Clone()
        {
            // The clone's first run comes one recurrence after cloning, which is five minutes
            // unless Recurring was changed.
            return new CheckForUpdatesScheduledTask(Recurring ?? TimeSpan.FromMinutes(5), _commandManager);
        }
        #endregion

        #region Fields
        private readonly ICommandManager _commandManager;
        #endregion
    }
}
