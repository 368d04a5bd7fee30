/*
 * Stores a filter service's selected filter in a workspace and restores it, and marks the
 * workspace dirty when the selection changes. Only the filter's title is saved, under
 * "Filter.SelectedFilterName". Applying looks for a scheme with exactly that title in the filter
 * scheme manager of the same scope and selects it, or clears the selection if none matches. Each
 * call uses Scope when it is set and otherwise the filter scope service's scope, resolving that
 * scope's filter service again. The constructor and the Scope setter subscribe to
 * SelectedFilterChanged so that selection changes feed the dirty flag.
 */
namespace Brireren.WorkspaceManagement.Providers
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading.Tasks;
    using Catel;
    using Catel.IoC;
    using Catel.Logging;
    using Catel.Services;
    using Catel.Threading;
    using Brireren.Services;
    using Orc.FilterBuilder;
    using Orc.WorkspaceManagement;
    using IWorkspaceManager = Orc.WorkspaceManagement.IWorkspaceManager;

    /// <summary>
    /// Filter workspace provider.
    /// </summary>
    public class FilterWorkspaceProvider : WorkspaceProviderBase
    {
        #region Fields
        private readonly IFilterScopeService _filterScopeService;

        /// <summary>
        /// The filter service currently subscribed to. It is replaced every time Scope is set.
        /// </summary>
        private IFilterService? _filterService;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="FilterWorkspaceProvider"/> class.
        /// </summary>
        /// <param name="workspaceManager">The workspace manager.</param>
        /// <param name="dispatcherService">The dispatcher service.</param>
        public FilterWorkspaceProvider(IWorkspaceManager workspaceManager, IDispatcherService dispatcherService, IFilterScopeService filterScopeService,
            IServiceLocator serviceLocator)
            : base(workspaceManager, serviceLocator, dispatcherService)
        {
            Argument.IsNotNull(() => filterScopeService);

            _filterScopeService = filterScopeService;

            var currentScope = _filterScopeService.GetScope();
            // Scope is not consulted here; the first subscription follows the filter scope
            // service's current scope.
            _filterService = ServiceLocator.ResolveType<IFilterService>(currentScope);
            _filterService.SelectedFilterChanged += OnFilterChanged;
        }
        #endregion

        public override object? Scope
        {
            get
            {
                return base.Scope;
            }
            set
            {
                base.Scope = value;

                // Runs after the base assignment so that OnScopeChanged sees the new value.
                OnScopeChanged();
            }
        }

        private void OnScopeChanged()
        {
            if (_filterService is not null)
            {
                // Unsubscribing first stops the previous scope's service from triggering dirty
                // checks once Scope points at another service.
                _filterService.SelectedFilterChanged -= OnFilterChanged;
            }

            // Setting Scope to null falls back to the filter scope service's scope.
            var currentScope = Scope ?? _filterScopeService.GetScope();
            _filterService = ServiceLocator.ResolveType<IFilterService>(currentScope);

            if (_filterService is not null)
            {
                _filterService.SelectedFilterChanged += OnFilterChanged;
            }
        }

        private void OnFilterSchemeManagerLoaded(object sender, EventArgs e)
        {
            var workspace = WorkspaceManager.Workspace;
            if (workspace is not null)
            {
                // Applying is deferred to the dispatcher so that the stored name is matched
                // against the schemes as they are once loading finishes.
                DispatcherService.BeginInvoke(async () => await ApplyWorkspaceAsync(workspace), true);
            }
        }

        public override Task ProvideInformationAsync(IWorkspace workspace)
        {
            var currentScope = Scope ?? _filterScopeService.GetScope();
            var filterService = ServiceLocator.ResolveType<IFilterService>(currentScope);

            // No selection is stored as an empty title.
            var filter = filterService.SelectedFilter;

            // Note: only store title, we need to get the filter from our filters anyway instead of serializing them partially
            workspace.SetWorkspaceValue("Filter.SelectedFilterName", filter?.Title ?? string.Empty);

            return TaskHelper.Completed;
        }

        public override Task ApplyWorkspaceAsync(IWorkspace workspace)
        {
            var sw = Stopwatch.StartNew();

            try
            {
                if (workspace is null)
                {
                    return TaskHelper.Completed;
                }

                var currentScope = Scope ?? _filterScopeService.GetScope();
                var filterService = ServiceLocator.ResolveType<IFilterService>(currentScope);
                var filterSchemeManager = ServiceLocator.ResolveType<IFilterSchemeManager>(currentScope);

                // A workspace without the value gives an empty name, which matches only a scheme
                // with an empty title.
                var filterName = workspace.GetWorkspaceValue("Filter.SelectedFilterName", string.Empty);

                // Note: we cannot assign the whole filter scheme, we need to use the instance from our filter.managers
                var schemes = from filterScheme in filterSchemeManager.FilterSchemes.Schemes
                              where string.Equals(filterScheme.Title, filterName)
                              select filterScheme;
                // Titles are compared exactly and case-sensitively. If several schemes share a
                // title, the first one wins; if none matches, filter is null and the selection is
                // cleared.
                var filter = schemes.FirstOrDefault();

                // For performance and to prevent possible events being raised, only assign when required
                if (filter != filterService.SelectedFilter)
                {
                    filterService.SelectedFilter = filter;
                }

                return TaskHelper.Completed;
            }
            finally
            {
                sw.Stop();
                // Timing is logged in the finally block, so early returns, including a null
                // workspace, are measured too.
                MethodTimeLogger.Log(typeof(FilterWorkspaceProvider).GetMethod(nameof(ApplyWorkspaceAsync), new[] { typeof(IWorkspace) }), sw.ElapsedMilliseconds, null);
            }
        }

        private void OnFilterChanged(object? sender, EventArgs? e)
        {
            // The returned task is not awaited; the handler only starts the dirty check.
            WorkspaceManager.UpdateIsDirtyFlagAsync(WorkspaceManager.Workspace);
        }

        public override async Task<bool> CheckIsDirtyAsync(IWorkspace workspace)
        {
            var filterName = workspace.GetWorkspaceValue("Filter.SelectedFilterName", string.Empty);

            var currentScope = Scope ?? _filterScopeService.GetScope();
            var filterService = ServiceLocator.ResolveType<IFilterService>(currentScope);

            // Mirrors ProvideInformationAsync, where no selection counts as an empty title, so a
            // workspace saved without a filter stays clean while nothing is selected. For example,
            // a stored "Open orders" with "All" selected is dirty.
            if (!Equals(filterService.SelectedFilter?.Title ?? string.Empty, filterName))
            {
                return true;
            }

            return false;
        }
    }
}
