/*
 * Lists the filters found in the selected package as checkable items and keeps a select-all box in
 * step with them. It copies the file page's available filters once during initialization, then
 * selects them all. Every individual check change rebuilds the page's SelectedFilters and
 * recomputes the select-all state, while the select-all callbacks are suspended. Handlers on each
 * filter are removed when the view model closes.
 */
namespace Brireren.Wizards.ImportWorkspaces.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Collections;
    using Catel.Data;
    using Catel.MVVM;
    using Catel.Services;
    using Brireren.Models;
    using Brireren.Wizards.ImportWorkspaces.Models;
    using Orc.Wizard;

    public class SelectFiltersToImportWizardPageViewModel : WizardPageViewModelBase<SelectFiltersToImportWizardPage>
    {
        private readonly ILanguageService _languageService;

        public SelectFiltersToImportWizardPageViewModel(SelectFiltersToImportWizardPage wizardPage, ILanguageService languageService)
            : base(wizardPage)
        {
            Argument.IsNotNull(() => languageService);

            _languageService = languageService;

            // Starts empty and is filled from the file page in InitializeAsync.
            Filters = new ObservableCollection<FilterInfo>();
        }

        public bool AllSelected
        {
            get { return GetValue<bool>(AllSelectedProperty); }
            set { SetValue(AllSelectedProperty, value); }
        }

        public ObservableCollection<FilterInfo> Filters { get; }

        [ViewModelToModel]
        public bool OverwriteExistingFiles
        {
            get { return GetValue<bool>(OverwriteExistingFilesProperty); }
            set { SetValue(OverwriteExistingFilesProperty, value); }
        }

        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // The filters are copied once here, so later changes to the file page's list do not
            // reach this page.
            var fileWizardPage = Wizard.FindPageByType<SelectFileToImportWizardPage>();

            foreach (var info in fileWizardPage.AvailableFilters)
            {
                Filters.Add(info);
            }

            // AllSelected starts out false, so setting it to true runs OnAllSelectedChanged. That
            // selects every filter and attaches the per-item handlers for the first time.
            AllSelected = true;
        }

        protected override async Task CloseAsync()
        {
            // Detaches the handlers attached in OnAllSelectedChanged.
            RemoveFiltersPropertyChangedEventSubscriptions();

            await base.CloseAsync();
        }

        private void RemoveFiltersPropertyChangedEventSubscriptions()
        {
            foreach (var info in Filters)
            {
                info.PropertyChanged -= OnFilterInfoPropertyChanged;
            }
        }

        public void OnAllSelectedChanged()
        {
            foreach (var info in Filters)
            {
                // The handler is detached while IsSelected is being set, so the bulk change does
                // not run the per-item logic once for every filter. The selection is rebuilt a
                // single time after the loop.
                info.PropertyChanged -= OnFilterInfoPropertyChanged;

                info.IsSelected = AllSelected;

                info.PropertyChanged += OnFilterInfoPropertyChanged;
            }

            UpdateSelectedFilters();
        }

        protected override void OnValidatingBusinessRules(IValidationContext validationContext)
        {
        }

        private void OnFilterInfoPropertyChanged(object? sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.HasPropertyChanged(nameof(FilterInfo.IsSelected)))
            {
                UpdateSelectedFilters();

                // Callbacks are suspended so that clearing AllSelected does not run
                // OnAllSelectedChanged and uncheck every other filter.
                using (SuspendChangeCallbacks())
                {
                    // For example, with three filters all checked, unchecking one leaves a count
                    // of 2, which is not 3, so AllSelected becomes false while the other two stay
                    // checked.
                    AllSelected = WizardPage.SelectedFilters.Count == Filters.Count;
                    Validate(true);
                }
            }
        }

        private void UpdateSelectedFilters()
        {
            // Replaces the page's whole selection with the checked filters, kept in their display
            // order.
            WizardPage.SelectedFilters.ReplaceRange(Filters.Where(info => info.IsSelected));
        }

        public static readonly PropertyData AllSelectedProperty = RegisterProperty(nameof(AllSelected), typeof(bool), default(Func<object>),
            (sender, e) => ((SelectFiltersToImportWizardPageViewModel)sender).OnAllSelectedChanged());
        public static readonly PropertyData OverwriteExistingFilesProperty = RegisterProperty<bool>(nameof(OverwriteExistingFiles));
    }
}
