/*
 * Closes a Fluent split button's drop-down whenever the workspace manager for the bound Scope
 * reports that a workspace was updated, removed or saved. On load it subscribes to project
 * activation and resolves the scoped workspace manager. It resolves again on every activation and
 * every Scope change, moving its three workspace subscriptions from the old manager to the newly
 * resolved one. On unload it removes all subscriptions. Both resolving and closing go through the
 * dispatcher service.
 */
namespace Brireren.Views
{
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using Catel.IoC;
    using Catel.Services;
    using Catel.Windows.Interactivity;
    using Fluent;
    using Orc.ProjectManagement;
    using Orc.WorkspaceManagement;

    public class CloseSplitButtonOnSelectingWorkspaceBehavior : BehaviorBase<SplitButton>
    {
        private readonly IServiceLocator _serviceLocator;
        private readonly IDispatcherService _dispatcherService;

        /// <summary>
        /// Null until the first resolve and again after unload. It is the only manager whose events
        /// are subscribed, so each swap detaches it first.
        /// </summary>
        private IWorkspaceManager? _workspaceManager;

        /// <summary>
        /// Resolved when the button loads, not in the constructor, and used again on unload to
        /// detach the activation handler.
        /// </summary>
        IProjectManager _projectManager;
        /// <summary>
        /// A change of Scope triggers a new resolve, because the workspace manager is looked up by
        /// scope.
        /// </summary>
        public static readonly DependencyProperty ScopeProperty = DependencyProperty.Register(
            nameof(Scope), typeof(object), typeof(CloseSplitButtonOnSelectingWorkspaceBehavior),
            new PropertyMetadata(null, (sender, args) =>
            {
                ((CloseSplitButtonOnSelectingWorkspaceBehavior)sender).OnScopeChanged();
            }));
        public object? Scope
        {
            get { return GetValue(ScopeProperty); }
            set { SetValue(ScopeProperty, value); }
        }

        public CloseSplitButtonOnSelectingWorkspaceBehavior()
        {
            // Only the dispatcher service is resolved at construction; the project and workspace
            // managers are resolved once the button has loaded.
            _serviceLocator = this.GetServiceLocator();

            _dispatcherService = _serviceLocator.ResolveType<IDispatcherService>();
        }

        protected override void OnAssociatedObjectLoaded()
        {
            _projectManager = _serviceLocator.ResolveType<IProjectManager>();
            _projectManager.ProjectActivatedAsync += OnProjectActivatedAsync;

            // Resolves immediately, so workspace events close the drop-down even before any
            // project activation.
            UpdateWorkspaceManager();
        }

        protected override void OnAssociatedObjectUnloaded()
        {
            if (_workspaceManager is not null)
            {
                _workspaceManager.WorkspaceUpdated -= OnWorkspaceUpdated;
                _workspaceManager.WorkspaceRemoved -= OnWorkspaceRemoved;
                _workspaceManager.WorkspaceSaved -= OnWorkspaceSaved;

                _workspaceManager = null;
            }

            _projectManager.ProjectActivatedAsync -= OnProjectActivatedAsync;
        }

        /// <summary>
        /// Runs on every activation, refreshes included, so the subscriptions follow whatever
        /// manager the locator returns for the current Scope.
        /// </summary>
        private async Task OnProjectActivatedAsync(object sender, ProjectUpdatedEventArgs e)
        {
            UpdateWorkspaceManager();
        }

        private void OnScopeChanged()
        {
            UpdateWorkspaceManager();
        }

        private void UpdateWorkspaceManager()
        {
            // Note: without dispatcher we would not get the workspace manager yet
            _dispatcherService.Invoke(() =>
            {
                // Handlers are detached before the new resolve, so resolving the same manager
                // twice never leaves it with doubled handlers.
                if (_workspaceManager is not null)
                {
                    _workspaceManager.WorkspaceUpdated -= OnWorkspaceUpdated;
                    _workspaceManager.WorkspaceRemoved -= OnWorkspaceRemoved;
                    _workspaceManager.WorkspaceSaved -= OnWorkspaceSaved;
                }

                // Scope is the lookup tag; if no manager comes back, the null check below leaves
                // the behavior with no workspace events until the next resolve.
                _workspaceManager = _serviceLocator.ResolveType<IWorkspaceManager>(Scope);
                if (_workspaceManager is not null)
                {
                    _workspaceManager.WorkspaceUpdated += OnWorkspaceUpdated;
                    _workspaceManager.WorkspaceRemoved += OnWorkspaceRemoved;
                    _workspaceManager.WorkspaceSaved += OnWorkspaceSaved;
                }
            }, true);
        }

        private void OnWorkspaceSaved(object sender, EventArgs e)
        {
            CloseDropDown();
        }

        private void OnWorkspaceRemoved(object sender, WorkspaceEventArgs e)
        {
            CloseDropDown();
        }

        private void OnWorkspaceUpdated(object sender, EventArgs e)
        {
            CloseDropDown();
        }

        private void CloseDropDown()
        {
            _dispatcherService.Invoke(() =>
            {
                var associatedObject = AssociatedObject;
                // SetCurrentValue closes the drop-down without replacing a binding on
                // IsDropDownOpen. The null-conditional skips the close when the behavior has no
                // associated button.
                associatedObject?.SetCurrentValue(DropDownButton.IsDropDownOpenProperty, false);
            }, true);
        }
    }
}
