/*
 * Keeps the ribbon's filter scheme list in step with the current filter scope and with the item
 * type of the bound raw collection, and lets the user create new schemes through a dialog. The
 * scoped scheme manager and filter service are resolved on initialization and resolved again
 * whenever the scope changes. Changes to the raw collection, to the manager's scheme collection
 * and to its loaded state all lead into UpdateFilters, which rebuilds AvailableSchemes and picks
 * the selection. The filter service's selection changes only update SelectedFilterScheme. One flag
 * suppresses these rebuilds around an active project refresh.
 */
namespace Brireren.ViewModels
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Collections;
    using Catel.Logging;
    using Catel.MVVM;
    using Catel.Services;
    using Catel.IoC;
    using Catel.Reflection;
    using Catel.Data;
    using Brireren.Services;
    using Orc.FilterBuilder;
    using Orc.FilterBuilder.ViewModels;
    using Orc.ProjectManagement;
    using Orc.ProjectManagement.ViewModels;

    public class FilterRibbonViewModel : ProjectAwareViewModelBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(FilterRibbonViewModel));

        private readonly IUIVisualizerService _uiVisualizerService;
        private readonly IServiceLocator _serviceLocator;
        private readonly IFilterScopeService _filterScopeService;

        /// <summary>
        /// Not readonly because ActivateFilterSchemeManager replaces it with the instance for the
        /// current scope and DeactivateFilterSchemeManager sets it to null; reads and swaps of this
        /// field and _filterService happen under _lockObject.
        /// </summary>
        private IFilterSchemeManager _filterSchemeManager;
        private IFilterService _filterService;
        /// <summary>
        /// Schemes list entry that targets object; UpdateFilters always puts it first and falls
        /// back to it, and its title matches the title looked up when the service has no selected
        /// filter.
        /// </summary>
        private readonly FilterScheme _noFilterFilter = new FilterScheme(typeof(object), "Default");
        private readonly object _lockObject = new object();
        /// <summary>
        /// Re-entrancy guard so a scope change raised during UpdateFilterManager does not start a
        /// nested deactivate and activate.
        /// </summary>
        private bool _updatingFilterManager;

        /// <summary>
        /// Set when the raw collection changes while there is no active project and a refresh is
        /// running; while set, the scheme collection and loaded handlers skip rebuilding, and the
        /// next raw collection change clears it without rebuilding.
        /// </summary>
        private bool _firstCallAfterProjectRefresh;

        /// <summary>
        /// Item type of RawCollection as computed by UpdateFilters, or null without a raw
        /// collection; new schemes cannot be created while it is null.
        /// </summary>
        private Type _targetType;
        /// <summary>
        /// Scheme collection currently subscribed to, kept so its CollectionChanged handler can be
        /// detached before another manager's collection is used.
        /// </summary>
        private FilterSchemes _filterSchemes;

        public FilterRibbonViewModel(IUIVisualizerService uiVisualizerService, IProjectManager projectManager, IProjectStateService projectStateService,
            IServiceLocator serviceLocator, IFilterScopeService filterScopeService, IDispatcherService dispatcherService)
            : base(projectManager, projectStateService, dispatcherService)
        {
            Argument.IsNotNull(() => uiVisualizerService);
            Argument.IsNotNull(() => projectManager);
            Argument.IsNotNull(() => serviceLocator);
            Argument.IsNotNull(() => filterScopeService);

            _uiVisualizerService = uiVisualizerService;
            _serviceLocator = serviceLocator;
            _filterScopeService = filterScopeService;

            NewSchemeCommand = new TaskCommand(OnNewSchemeExecuteAsync);

            // These unscoped instances are only initial values; InitializeAsync calls
            // ActivateFilterSchemeManager, which replaces both with the instances for the current
            // scope, or null.
            if (serviceLocator.IsTypeRegistered<IFilterService>())
            {
                _filterService = serviceLocator.ResolveType<IFilterService>();
            }
            
            if (serviceLocator.IsTypeRegistered<IFilterSchemeManager>())
            {
                _filterSchemeManager = serviceLocator.ResolveType<IFilterSchemeManager>();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is enabled; otherwise, <c>false</c>.</value>
        public bool IsEnabled
        {
            get { return GetValue<bool>(IsEnabledProperty); }
            private set { SetValue(IsEnabledProperty, value); }
        }

        /// <summary>
        /// Register the IsEnabled property so it is known in the class.
        /// </summary>
        public static readonly PropertyData IsEnabledProperty = RegisterProperty("IsEnabled", typeof(bool));

        /// <summary>
        /// Gets or sets the auto apply filter.
        /// </summary>
        /// <value>The auto apply filter.</value>
        public bool AutoApplyFilter
        {
            get { return GetValue<bool>(AutoApplyFilterProperty); }
            set { SetValue(AutoApplyFilterProperty, value); }
        }

        /// <summary>
        /// Register the AutoApplyFilter property so it is known in the class.
        /// </summary>
        public static readonly PropertyData AutoApplyFilterProperty = RegisterProperty("AutoApplyFilter", typeof(bool));

        /// <summary>
        /// Gets or sets the enable auto completion.
        /// </summary>
        /// <value>The enable auto completion.</value>
        public bool EnableAutoCompletion
        {
            get { return GetValue<bool>(EnableAutoCompletionProperty); }
            set { SetValue(EnableAutoCompletionProperty, value); }
        }

        /// <summary>
        /// Register the EnableAutoCompletion property so it is known in the class.
        /// </summary>
        public static readonly PropertyData EnableAutoCompletionProperty = RegisterProperty("EnableAutoCompletion", typeof(bool));

        /// <summary>
        /// Gets or sets the raw collection. This is usually the resource that is used by the parents.
        /// </summary>
        /// <value>The raw collection.</value>
        public IEnumerable RawCollection
        {
            get { return GetValue<IEnumerable>(RawCollectionProperty); }
            set { SetValue(RawCollectionProperty, value); }
        }

        /// <summary>
        /// Register the RawCollection property so it is known in the class.
        /// </summary>
        public static readonly PropertyData RawCollectionProperty = RegisterProperty("RawCollection", typeof(IEnumerable), null,
            (sender, e) => ((FilterRibbonViewModel) sender).OnRawCollectionChanged());

        /// <summary>
        /// Gets or sets the filtered collection. This is usually the resource that is being viewed by the user.
        /// </summary>
        /// <value>The filtered collection.</value>
        public IList FilteredCollection
        {
            get { return GetValue<IList>(FilteredCollectionProperty); }
            set { SetValue(FilteredCollectionProperty, value); }
        }

        /// <summary>
        /// Register the FilteredCollection property so it is known in the class.
        /// </summary>
        public static readonly PropertyData FilteredCollectionProperty = RegisterProperty("FilteredCollection", typeof(IList));

        /// <summary>
        /// Gets or sets the available schemes.
        /// </summary>
        /// <value>The available schemes.</value>
        public ObservableCollection<FilterScheme> AvailableSchemes
        {
            get { return GetValue<ObservableCollection<FilterScheme>>(AvailableSchemesProperty); }
            private set { SetValue(AvailableSchemesProperty, value); }
        }

        /// <summary>
        /// Register the AvailableSchemes property so it is known in the class.
        /// </summary>
        public static readonly PropertyData AvailableSchemesProperty = RegisterProperty("AvailableSchemes", typeof(ObservableCollection<FilterScheme>));

        /// <summary>
        /// Gets or sets the selected filter scheme.
        /// </summary>
        /// <value>The selected filter scheme.</value>
        public FilterScheme SelectedFilterScheme
        {
            get { return GetValue<FilterScheme>(SelectedFilterSchemeProperty); }
            set { SetValue(SelectedFilterSchemeProperty, value); }
        }

        /// <summary>
        /// Register the SelectedFilterScheme property so it is known in the class.
        /// </summary>
        public static readonly PropertyData SelectedFilterSchemeProperty = RegisterProperty("SelectedFilterScheme", typeof(FilterScheme));

        /// <summary>
        /// Gets or sets the filtering function.
        /// </summary>
        /// <value>The filtering function.</value>
        public Func<object, bool> FilteringFunc
        {
            get { return GetValue<Func<object, bool>>(FilteringFuncProperty); }
            set { SetValue(FilteringFuncProperty, value); }
        }

        /// <summary>
        /// Register the FilteringFunc property so it is known in the class.
        /// </summary>
        public static readonly PropertyData FilteringFuncProperty = RegisterProperty("FilteringFunc", typeof(Func<object, bool>));

        /// <summary>
        /// Gets or sets the filter builder mode.
        /// </summary>
        /// <value>The filter builder mode.</value>
        public FilterBuilderMode Mode
        {
            get { return GetValue<FilterBuilderMode>(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }

        /// <summary>
        /// Register the Mode property so it is known in the class.
        /// </summary>
        public static readonly PropertyData ModeProperty = RegisterProperty("Mode", typeof(FilterBuilderMode));

        /// <summary>
        /// Gets or sets the scope.
        /// </summary>
        /// <value>The scope.</value>
        public object Scope
        {
            get { return GetValue<object>(ScopeProperty); }
            set { SetValue(ScopeProperty, value); }
        }

        /// <summary>
        /// Register the Scope property so it is known in the class.
        /// </summary>
        public static readonly PropertyData ScopeProperty = RegisterProperty("Scope", typeof(object), null,
            (sender, e) => ((FilterRibbonViewModel) sender).OnScopeChanged());

        public TaskCommand NewSchemeCommand { get; private set; }

        /// <summary>
        /// Returns silently without a raw collection, filter service, scheme manager or target
        /// type. A scheme for the current target type and scope is edited in a dialog, and only on
        /// confirmation is it added to the visible list and the manager's collection, selected and
        /// saved through UpdateFiltersAsync; the collection add raises CollectionChanged, which
        /// rebuilds AvailableSchemes through UpdateFilters unless the refresh flag is set.
        /// </summary>
        private async Task OnNewSchemeExecuteAsync()
        {
            var rawCollection = RawCollection;
            if (rawCollection is null)
            {
                return;
            }

            lock (_lockObject)
            {
                if (_filterService is null || _filterSchemeManager is null)
                {
                    return;
                }
            }

            if (_targetType is null)
            {
                return;
            }

            var scheme = new FilterScheme(_targetType)
            {
                Scope = _filterScopeService.GetScope()
            };

            var info = new FilterSchemeEditInfo(scheme, rawCollection, true, true);
            var result = await _uiVisualizerService.ShowDialogAsync<EditFilterViewModel>(info);
            // The dialog result is a nullable bool, so a null result is handled the same as
            // cancelling.
            if (result ?? false)
            {
                AvailableSchemes.Add(scheme);

                _filterSchemes.Schemes.Add(scheme);
                _filterService.SelectedFilter = scheme;

                await _filterSchemeManager.UpdateFiltersAsync();
            }
        }

        /// <summary>
        /// Subscribes to scope and project events before resolving the scoped services and building
        /// the scheme list once.
        /// </summary>
        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            _filterScopeService.ScopeChanged += OnFilterScopeChanged;
            _projectManager.ProjectActivatedAsync += OnProjectManagerProjectActivatedAsync;

            ActivateFilterSchemeManager();
            UpdateFilters();
        }

        /// <summary>
        /// Undoes InitializeAsync: detaches both events and drops the scoped manager and service
        /// along with their handlers.
        /// </summary>
        protected override Task CloseAsync()
        {
            _filterScopeService.ScopeChanged -= OnFilterScopeChanged;
            _projectManager.ProjectActivatedAsync -= OnProjectManagerProjectActivatedAsync;

            DeactivateFilterSchemeManager();

            return base.CloseAsync();
        }

        /// <summary>
        /// IsEnabled follows whether a raw collection is set. Trace: during a refresh the
        /// collection changes with no active project, so the flag is set and nothing is rebuilt; on
        /// the following change the flag is cleared and that call also returns without rebuilding,
        /// unless the same condition sets the flag again.
        /// </summary>
        private void OnRawCollectionChanged()
        {
            var rawCollection = RawCollection;

            IsEnabled = rawCollection is not null;

            var allowUpdateFilters = true;

            if (_firstCallAfterProjectRefresh)
            {
                _firstCallAfterProjectRefresh = false;

                allowUpdateFilters = false;
            }

            if (_projectManager.ActiveProject is null &&
                IsActiveProjectRefreshing)
            {
                _firstCallAfterProjectRefresh = true;

                allowUpdateFilters = false;
            }

            if (!allowUpdateFilters)
            {
                Log.Debug("Raw collection has changed to null, but not updating the filters because the active project is currently being refreshed");
                return;
            }

            UpdateFilters();
        }

        /// <summary>
        /// Runs whenever Scope is set, whether by binding or by OnFilterScopeChanged, and
        /// re-resolves the scoped services.
        /// </summary>
        private void OnScopeChanged()
        {
            UpdateFilterManager();
        }

        /// <summary>
        /// Scope changes may be reported off the UI thread, so Scope is set on the dispatcher,
        /// which in turn calls OnScopeChanged.
        /// </summary>
        private void OnFilterScopeChanged(object sender, ScopeChangedEventArgs e)
        {
            _dispatcherService.BeginInvokeIfRequired(() =>
            {
                Scope = _filterScopeService.GetScope();
            });
        }

        /// <summary>
        /// Only queues a re-evaluation of command availability on the dispatcher and returns at
        /// once without waiting for it.
        /// </summary>
        private Task OnProjectManagerProjectActivatedAsync(object sender, ProjectUpdatedEventArgs e)
        {
            _dispatcherService.BeginInvokeIfRequired(() =>
            {
                ViewModelCommandManager.InvalidateCommands(true);
            });

            return Task.CompletedTask;
        }

        /// <summary>
        /// Resolves by scope and leaves either field null when nothing is registered for that
        /// scope, in which case no handler is attached. Old handlers are not detached here, so
        /// callers that re-activate must call DeactivateFilterSchemeManager first.
        /// </summary>
        private void ActivateFilterSchemeManager()
        {
            var scope = _filterScopeService.GetScope();

            lock (_lockObject)
            {
                _filterSchemeManager = _serviceLocator.ResolveTypeAndReturnNullIfNotRegistered<IFilterSchemeManager>(scope);
                _filterService = _serviceLocator.ResolveTypeAndReturnNullIfNotRegistered<IFilterService>(scope);

                if (_filterSchemeManager is not null)
                {
                    _filterSchemeManager.Loaded += OnFilterSchemeManagerLoaded;
                }

                if (_filterService is not null)
                {
                    _filterService.SelectedFilterChanged += OnFilterServiceSelectedFilterChanged;
                }
            }
        }

        /// <summary>
        /// Detaches the scheme collection handler but leaves _filterSchemes set; UpdateFilters
        /// later replaces it from the new manager.
        /// </summary>
        private void DeactivateFilterSchemeManager()
        {
            if (_filterSchemes is not null)
            {
                _filterSchemes.Schemes.CollectionChanged -= OnFilterSchemesCollectionChanged;
            }

            lock (_lockObject)
            {
                if (_filterSchemeManager is not null)
                {
                    _filterSchemeManager.Loaded -= OnFilterSchemeManagerLoaded;
                }

                if (_filterService is not null)
                {
                    _filterService.SelectedFilterChanged -= OnFilterServiceSelectedFilterChanged;
                }

                _filterSchemeManager = null;
                _filterService = null;
            }
        }

        /// <summary>
        /// Order matters: handlers come off the old scoped instances before the new ones are
        /// resolved and subscribed, and the list is rebuilt only after that.
        /// </summary>
        private void UpdateFilterManager()
        {
            if (_updatingFilterManager)
            {
                return;
            }

            try
            {
                _updatingFilterManager = true;

                DeactivateFilterSchemeManager();
                ActivateFilterSchemeManager();

                UpdateFilters();
            }
            finally
            {
                _updatingFilterManager = false;
            }
        }

        /// <summary>
        /// Resubscribes to the current manager's scheme collection, recomputes the target type,
        /// rebuilds the schemes list and restores the selection, all under the lock shared with
        /// activation.
        /// </summary>
        private void UpdateFilters()
        {
            lock (_lockObject)
            {
                if (_filterSchemes is not null)
                {
                    _filterSchemes.Schemes.CollectionChanged -= OnFilterSchemesCollectionChanged;
                }

                _filterSchemes = _filterSchemeManager?.FilterSchemes;

                if (_filterSchemes is not null)
                {
                    _filterSchemes.Schemes.CollectionChanged += OnFilterSchemesCollectionChanged;
                }

                var availableSchemesForTargetType = new ObservableCollection<FilterScheme>();

                var rawCollection = RawCollection;
                if (rawCollection is null)
                {
                    _targetType = null;
                }
                else
                {
                    _targetType = rawCollection.GetTargetType();

                    if (_filterSchemes is not null)
                    {
                        // Keeps schemes whose target type is the item type or derives from it:
                        // with Customer items, a Customer scheme or a scheme for a type derived
                        // from Customer is kept, while a scheme targeting object is not.
                        availableSchemesForTargetType.AddRange(_filterSchemes.Schemes
                            .Where(scheme => _targetType is not null && scheme.TargetType is not null && _targetType.IsAssignableFromEx(scheme.TargetType)));
                    }
                }

                // Inserted at index 0 for every target type, so AvailableSchemes is never empty;
                // OnFilterServiceSelectedFilterChanged relies on this when it calls First.
                availableSchemesForTargetType.Insert(0, _noFilterFilter);

                // A new collection is assigned each time instead of changing the old one, so
                // bindings receive a property change.
                AvailableSchemes = availableSchemesForTargetType;

                var selectedSearchScheme = _noFilterFilter;

                // Matches by title rather than by reference: a selected filter titled "Sales"
                // selects the first listed scheme titled "Sales", and no selected filter looks for
                // "Default", which finds _noFilterFilter. Without a filter service, or with no
                // title match, the selection falls back to _noFilterFilter.
                if (_filterService is not null)
                {
                    var filterTitle = _filterService.SelectedFilter is null ? "Default" : _filterService.SelectedFilter.Title;
                    selectedSearchScheme = availableSchemesForTargetType.FirstOrDefault(x => string.Equals(x.Title, filterTitle));
                }

                SelectedFilterScheme = selectedSearchScheme ?? _noFilterFilter;
            }
        }

        /// <summary>
        /// Skipped while the refresh flag is set; otherwise any add, remove or reset in the
        /// manager's schemes rebuilds the whole list.
        /// </summary>
        private void OnFilterSchemesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_firstCallAfterProjectRefresh)
            {
                return;
            }

            UpdateFilters();
        }

        /// <summary>
        /// A scheme manager that has finished loading may hold different schemes, so the list is
        /// rebuilt unless the refresh flag is set.
        /// </summary>
        private void OnFilterSchemeManagerLoaded(object sender, EventArgs eventArgs)
        {
            if (_firstCallAfterProjectRefresh)
            {
                return;
            }

            UpdateFilters();
        }

        /// <summary>
        /// Takes the service's selected scheme as is, even if it is not in AvailableSchemes;
        /// without a service or a selection it uses the first list entry, the no-filter scheme.
        /// </summary>
        private void OnFilterServiceSelectedFilterChanged(object sender, EventArgs e)
        {
            lock (_lockObject)
            {
                SelectedFilterScheme = _filterService?.SelectedFilter ?? AvailableSchemes.First();
            }
        }
    }
}
