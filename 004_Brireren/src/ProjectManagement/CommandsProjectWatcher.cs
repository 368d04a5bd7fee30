/*
 * Refreshes command state when the active project changes by forwarding the activation hook to a
 * CommandsProjectWorkflowItem created through the type factory.
 */
using Catel;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using Brireren.Services;
using Orc.ProjectManagement;
using System.Threading.Tasks;

namespace Brireren.ProjectManagement
{
    /// <summary>
    /// Project watcher for <see cref="CommandsProjectWorkflowItem"/>.
    /// </summary>
    public class CommandsProjectWatcher : ProjectWatcherBase
    {
        #region Fields
        private readonly CommandsProjectWorkflowItem _commandsProjectWorkflowItem;
        #endregion

        #region Constructors
        public CommandsProjectWatcher(IProjectManager projectManager, ICommandManager commandManager, IDispatcherService dispatcherService, ITypeFactory typeFactory)
            : base(projectManager)
        {
            Argument.IsNotNull(() => typeFactory);

            // The type factory builds the item with its own resolved dependencies; this watcher
            // keeps only the item.
            _commandsProjectWorkflowItem = typeFactory.CreateInstance<CommandsProjectWorkflowItem>();
        }
        #endregion

        protected override Task OnActivatedAsync(IProject oldProject, IProject newProject)
        {
            // Returning the item's task lets the caller await the command update.
            return _commandsProjectWorkflowItem.ActivatedAsync(oldProject, newProject);
        }
    }
}
