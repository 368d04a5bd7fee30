/*
 * Uses the selected tab's Scope as the single scope for projects, filters, snapshots and
 * workspaces; the project argument is ignored. Each time the selected tab changes, ScopeChanged is
 * raised with the previous and current scope.
 */
namespace Brireren.Services
{
    using System;
    using Catel;
    using Orc.ProjectManagement;

    public class TabProjectScopeService : IProjectScopeService, IFilterScopeService, IScopeService, ISnapshotScopeService, IWorkspaceScopeService
    {
        #region Fields
        /// <summary>
        /// Holds the ToString of the last scope, so ScopeChanged reports the previous scope as a
        /// string and the current scope as the object itself.
        /// </summary>
        private string? _lastScope;
        private readonly ITabService _tabService;
        #endregion

        #region Constructors
        public TabProjectScopeService(ITabService tabService)
        {
            Argument.IsNotNull(() => tabService);

            _tabService = tabService;

            _tabService.SelectedTabChanged += OnSelectedTabChanged;
        }
        #endregion

        #region Events
        public event EventHandler<ScopeChangedEventArgs>? ScopeChanged;
        #endregion

        #region IProjectScopeService Members
        public object? GetScope(IProject project)
        {
            return GetScope();
        }
        #endregion

        #region Methods
        public object? GetScope()
        {
            // Null when no tab is selected or the selected tab has no scope.
            return _tabService.SelectedTab?.Scope;
        }

        private void OnSelectedTabChanged(object sender, TabItemEventArgs e)
        {
            // On the first tab change the previous scope is reported as null, because _lastScope
            // starts unset.
            var previousScope = _lastScope;
            var currentScope = GetScope();
            _lastScope = currentScope?.ToString();

            ScopeChanged?.Invoke(this, new ScopeChangedEventArgs(previousScope, currentScope));
        }
        #endregion
    }
}
