/*
 * Lists the editable filter schemes of every registered filter scheme manager as selectable items
 * and mirrors the user's choice into the page's SelectedFilters list, which the wizard later
 * exports. InitializeAsync fills Filters, then sets AllSelected to true, and that change checks
 * every item and attaches the item handler. After that, a change to one item flows through
 * OnFilterInfoPropertyChanged into SelectedFilters and back into AllSelected. A change to
 * AllSelected flows the other way, to every item. CloseAsync detaches the item handlers.
 */
namespace Brireren.Wizards.ExportWorkspaces.ViewModels
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Collections;
    using Catel.Data;
    using Catel.IoC;
    using Catel.Logging;
    using Catel.Reflection;
    using Catel.Services;
    using Orc.FileSystem;
    using Orc.FilterBuilder;
    using Orc.Wizard;
    using Orc.WorkspaceManagement;
    using Brireren.Models;
    using Brireren.Services;
    using Brireren.Wizards.ExportWorkspaces.Models;

    public class SelectFiltersToExportWizardPageViewModel : WizardPageViewModelBase<SelectFiltersToExportWizardPage>
    {
        #region Constants
        private static readonly ILog Log = LogManager.GetLogger(typeof(SelectFiltersToExportWizardPageViewModel));
        #endregion

        #region Fields
        private readonly ILanguageService _languageService;
        private readonly IDirectoryService _directoryService;
        private readonly IFileService _fileService;
        private readonly IServiceLocator _serviceLocator;
        private readonly IFilterScopeService _filterScopeService;
        #endregion

        #region Constructors
        public SelectFiltersToExportWizardPageViewModel(SelectFiltersToExportWizardPage wizardPage, ILanguageService languageService, IDirectoryService directoryService, IFileService fileService, IServiceLocator serviceLocator, IFilterScopeService filterScopeService)
            : base(wizardPage)
        {
            Argument.IsNotNull(() => languageService);
            Argument.IsNotNull(() => directoryService);
            Argument.IsNotNull(() => fileService);
            Argument.IsNotNull(() => serviceLocator);
            Argument.IsNotNull(() => filterScopeService);

            _languageService = languageService;
            _directoryService = directoryService;
            _fileService = fileService;
            _serviceLocator = serviceLocator;
            _filterScopeService = filterScopeService;

            Filters = new ObservableCollection<FilterInfo>();
        }
        #endregion

        #region Properties
        public bool AllSelected
        {
            get { return GetValue<bool>(AllSelectedProperty); }
            set { SetValue(AllSelectedProperty, value); }
        }

        public ObservableCollection<FilterInfo> Filters { get; }

        /// <summary>
        /// The callback runs OnAllSelectedChanged whenever AllSelected changes value, unless change
        /// callbacks are suspended as in OnFilterInfoPropertyChanged.
        /// </summary>
        public static readonly PropertyData AllSelectedProperty = RegisterProperty(nameof(AllSelected), typeof(bool), false,
            (sender, e) => ((SelectFiltersToExportWizardPageViewModel)sender).OnAllSelectedChanged());
        #endregion

        #region methods
        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // Read-only schemes are skipped. When two managers yield a filter with the same title,
            // ignoring case, the later one replaces the earlier and moves to the end of the list.
            foreach (var filterSchemeManager in _serviceLocator.ResolveTypes<IFilterSchemeManager>())
            {
                var filterInfos = from x in filterSchemeManager.FilterSchemes.Schemes
                    where x.IsReadOnly == false
                    select CreateFilterInfo(filterSchemeManager, x);

                foreach (var filterInfo in filterInfos)
                {
                    if (filterInfo is not null)
                    {
                        var existing = Filters.FirstOrDefault(x => x.Title.EqualsIgnoreCase(filterInfo.Title));
                        if (existing is not null)
                        {
                            Filters.Remove(existing);
                        }

                        Filters.Add(filterInfo);
                    }
                }
            }

            // Going from false to true fires the callback, which checks every item, attaches the
            // handler to each and fills SelectedFilters; filter items get their handler nowhere
            // else.
            AllSelected = true;
        }

        private FilterInfo CreateFilterInfo(IFilterSchemeManager filterSchemeManager, FilterScheme filterScheme)
        {
            // The last file name is read through reflection from a non-public field of
            // FilterSchemeManager, so this depends on that field's name and on the manager being
            // that class; Scope is kept only when it is a string, otherwise null.
            var lastFilenameField = typeof (FilterSchemeManager).GetFieldEx("_lastFileName", BindingFlags.Instance | BindingFlags.NonPublic);
            var lastFilename = (string) lastFilenameField.GetValue(filterSchemeManager);
            return new FilterInfo(filterScheme.Title, filterScheme, lastFilename)
            {
                Scope = filterSchemeManager.Scope as string
            };
        }

        protected override async Task CloseAsync()
        {
            // Detaching stops the items from calling into this view model after the page closes.
            RemoveFiltersPropertyChangedEventSubscriptions();

            await base.CloseAsync();
        }

        private void RemoveFiltersPropertyChangedEventSubscriptions()
        {
            foreach (var filterInfo in Filters)
            {
                filterInfo.PropertyChanged -= OnFilterInfoPropertyChanged;
            }
        }

        public void OnAllSelectedChanged()
        {
            foreach (var filterInfo in Filters)
            {
                // Temporarily unsubscribe to avoid exceptions
                filterInfo.PropertyChanged -= OnFilterInfoPropertyChanged;

                // Without detaching, each assignment would rebuild SelectedFilters and recompute
                // AllSelected once per item from a half-updated list; detaching before attaching
                // also keeps each item at one handler.
                filterInfo.IsSelected = AllSelected;

                // ReSubscribe to listen for changes
                filterInfo.PropertyChanged += OnFilterInfoPropertyChanged;
            }

            UpdateSelectedFilters();
        }

        /// <summary>
        /// No rule is added here, so the page accepts an empty filter selection.
        /// </summary>
        protected override void OnValidatingBusinessRules(IValidationContext validationContext)
        {
        }

        private void OnFilterInfoPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.HasPropertyChanged(nameof(FilterInfo.IsSelected)))
            {
                UpdateSelectedFilters();

                using (SuspendChangeCallbacks())
                {
                    // Suspending callbacks keeps this assignment from running
                    // OnAllSelectedChanged, which would force every item to the same value.
                    // Example: with three filters checked, unchecking one leaves two selected, 2
                    // differs from 3, so AllSelected turns false while the other two stay checked.
                    AllSelected = WizardPage.SelectedFilters.Count == Filters.Count;

                    Validate(true);
                }
            }
        }

        private void UpdateSelectedFilters()
        {
            // The page's list is refilled in place in the order of Filters, so the summary and the
            // export read this same instance.
            WizardPage.SelectedFilters.ReplaceRange(from x in Filters
                                                    where x.IsSelected
                                                    select x);
        }
        #endregion
    }
}
