/*
 * Lets the user tick which workspaces from the chosen package to import, and keeps the page
 * model's SelectedWorkspaces list in step with those ticks. On initialization it copies the
 * workspaces listed by the file page into Workspaces, then selects them all. The AllSelected
 * checkbox and each workspace's IsSelected flag drive each other. A per-item PropertyChanged
 * handler rebuilds the selection, and OnAllSelectedChanged pushes the master value down to the
 * items. Each side detaches or suspends the other's reaction while it writes, so the two never
 * loop. Validation demands at least one ticked workspace, and the handlers are detached again when
 * the page closes.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

using Catel;
using Catel.Data;
using Catel.MVVM;
using Catel.Services;

using Brireren.Models;
using Brireren.Wizards.ImportWorkspaces.Models;

using Orc.Wizard;

namespace Brireren.Wizards.ImportWorkspaces.ViewModels
{
    public class SelectWorkspacesToImportWizardPageViewModel : WizardPageViewModelBase<SelectWorkspacesToImportWizardPage>
    {
        #region Fields
        private readonly ILanguageService _languageService;
        #endregion

        #region Constructors
        public SelectWorkspacesToImportWizardPageViewModel(SelectWorkspacesToImportWizardPage wizardPage, ILanguageService languageService)
            : base(wizardPage)
        {
            Argument.IsNotNull(() => languageService);

            _languageService = languageService;

            // Created once and filled in InitializeAsync; the instance never changes, so bindings
            // to it stay valid.
            Workspaces = new ObservableCollection<WorkspaceInfo>();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets a value indicating whether all workspaces should be processed.
        /// </summary>
        public bool AllSelected
        {
            get { return GetValue<bool>(AllSelectedProperty); }
            // Every change runs OnAllSelectedChanged, which copies the value onto each workspace,
            // unless change callbacks are suspended at the time.
            set { SetValue<bool>(AllSelectedProperty, value, true); }
        }

        /// <summary>
        /// The property metadata for the <see cref="AllSelected"/> property.
        /// </summary>
        public static readonly PropertyData AllSelectedProperty =
            RegisterProperty<bool>(nameof(AllSelected), () => false,
                (sender, e) => ((SelectWorkspacesToImportWizardPageViewModel)sender).OnAllSelectedChanged());

        /// <summary>
        /// Gets the list of all available workspaces.
        /// </summary>
        public ObservableCollection<WorkspaceInfo> Workspaces { get; }

        /// <summary>
        /// Gets or sets a value indicating whether to overwrite an existing file or not.
        /// </summary>
        [ViewModelToModel]
        public bool OverwriteExistingFiles
        {
            get { return GetValue<bool>(OverwriteExistingFilesProperty); }
            set { SetValue<bool>(OverwriteExistingFilesProperty, value, true); }
        }

        /// <summary>
        /// The property metadata for the <see cref="OverwriteExistingFiles"/> property.
        /// </summary>
        public static readonly PropertyData OverwriteExistingFilesProperty =
            RegisterProperty<bool>(nameof(OverwriteExistingFiles), () => false);
        #endregion
        /// <summary>
        /// This depends on the file page's AvailableWorkspaces list being filled before this page
        /// initializes; with an empty list there is nothing to choose.
        /// </summary>
        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            var selectFilePage = Wizard.FindPageByType<SelectFileToImportWizardPage>();
            foreach (var workspace in selectFilePage.AvailableWorkspaces)
            {
                Workspaces.Add(workspace);
            }

            // The default is false, so this is always a change: it ticks every workspace and
            // attaches the per-item handlers for the first time.
            AllSelected = true;
        }

        protected override async Task CloseAsync()
        {
            // Detaching here releases the page's hold on WorkspaceInfo objects that the file page
            // still keeps in its list.
            RemoveWorkspacesPropertyChangedEventSubscriptions();

            await base.CloseAsync();
        }

        private void RemoveWorkspacesPropertyChangedEventSubscriptions()
        {
            foreach (var workspace in Workspaces)
            {
                workspace.PropertyChanged -= OnWorkspaceInfoPropertyChanged;
            }
        }

        /// <summary>
        /// Public and also used as the registered change callback of AllSelected.
        /// </summary>
        public void OnAllSelectedChanged()
        {
            foreach (var workspace in Workspaces)
            {
                // The handler is detached while IsSelected is written. Otherwise each item would
                // rebuild the selection and reassign AllSelected partway through the loop.
                // Removing it first also means the re-add never leaves a second subscription.
                workspace.PropertyChanged -= OnWorkspaceInfoPropertyChanged;
                workspace.IsSelected = AllSelected;
                workspace.PropertyChanged += OnWorkspaceInfoPropertyChanged;
            }

            // The selection is rebuilt once, after every item carries the new value.
            UpdateSelectedWorkspaces();
        }

        protected override void OnValidatingBusinessRules(IValidationContext validationContext)
        {
            if (Workspaces != null)
            {
                // With no workspaces at all, All returns true, so an empty package also produces
                // this error.
                if (Workspaces.All(info => !info.IsSelected))
                {
                    validationContext.Add(BusinessRuleValidationResult.CreateError(
                        _languageService.GetString("BrirerenUi_CreateError_OneWorkspaceSelectionAtLeastIsRequired_Message")));
                }
            }
        }

        private void OnWorkspaceInfoPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.HasPropertyChanged(nameof(WorkspaceInfo.IsSelected)))
            {
                UpdateSelectedWorkspaces();

                // Suspending callbacks stops the AllSelected write from calling
                // OnAllSelectedChanged, which would overwrite every item. For example, unticking
                // one of 3 gives 2 ≠ 3, so AllSelected becomes false while the other two stay
                // ticked.
                using (SuspendChangeCallbacks())
                {
                    AllSelected = WizardPage.SelectedWorkspaces.Count == Workspaces.Count;

                    // This re-runs the business rules at once, so the at-least-one error appears
                    // or clears as soon as a tick changes.
                    Validate(true);
                }
            }
        }

        private void UpdateSelectedWorkspaces()
        {
            // The list is cleared and refilled in Workspaces order, not patched, so it never holds
            // duplicates or stale entries.
            WizardPage.SelectedWorkspaces.Clear();
            WizardPage.SelectedWorkspaces.AddRange(Workspaces
                .Where(info => info.IsSelected));
        }
    }
}
