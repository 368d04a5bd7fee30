/*
 * Offers the non-default workspaces of every registered workspace manager for selection and keeps
 * the page's SelectedWorkspaces list in step with the checked items. Each workspace is tied to a
 * file by scanning its manager's base directory for an XML workspace file whose Title matches.
 * Workspaces with no matching file are left out. Selection moves between the items,
 * SelectedWorkspaces and AllSelected as on the filters page. Validation requires at least one
 * checked workspace.
 */
namespace Brireren.Wizards.ExportWorkspaces.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Xml.Linq;
    using Catel;
    using Catel.Collections;
    using Catel.Data;
    using Catel.IoC;
    using Catel.Logging;
    using Catel.Services;
    using Orc.FileSystem;
    using Orc.Wizard;
    using Orc.WorkspaceManagement;
    using Brireren.Models;
    using Brireren.Services;
    using Brireren.Wizards.ExportWorkspaces.Models;

    public class SelectWorkspacesToExportWizardPageViewModel : WizardPageViewModelBase<SelectWorkspacesToExportWizardPage>
    {
        #region Constants
        private static readonly ILog Log = LogManager.GetLogger(typeof(SelectWorkspacesToExportWizardPageViewModel));
        #endregion

        #region Fields
        private readonly ILanguageService _languageService;
        private readonly IDirectoryService _directoryService;
        private readonly IFileService _fileService;
        private readonly IServiceLocator _serviceLocator;
        private readonly IWorkspaceScopeService _workspaceScopeService;
        #endregion

        #region Constructors
        public SelectWorkspacesToExportWizardPageViewModel(SelectWorkspacesToExportWizardPage wizardPage, ILanguageService languageService, IDirectoryService directoryService, IFileService fileService, IServiceLocator serviceLocator, IWorkspaceScopeService workspaceScopeService)
            : base(wizardPage)
        {
            Argument.IsNotNull(() => languageService);
            Argument.IsNotNull(() => directoryService);
            Argument.IsNotNull(() => fileService);
            Argument.IsNotNull(() => serviceLocator);
            Argument.IsNotNull(() => workspaceScopeService);

            _languageService = languageService;
            _directoryService = directoryService;
            _fileService = fileService;
            _serviceLocator = serviceLocator;
            _workspaceScopeService = workspaceScopeService;

            Workspaces = new ObservableCollection<WorkspaceInfo>();
        }
        #endregion

        #region Properties
        public bool AllSelected
        {
            get { return GetValue<bool>(AllSelectedProperty); }
            set { SetValue(AllSelectedProperty, value); }
        }

        public ObservableCollection<WorkspaceInfo> Workspaces { get; }

        public static readonly PropertyData AllSelectedProperty = RegisterProperty(nameof(AllSelected), typeof(bool), false,
            (sender, e) => ((SelectWorkspacesToExportWizardPageViewModel)sender).OnAllSelectedChanged());
        #endregion

        #region methods
        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            foreach (var workspaceManager in _serviceLocator.ResolveTypes<IWorkspaceManager>())
            {
                // Default workspaces are left out. Items are matched on file name, ignoring case,
                // so a file reached through two managers appears once, and the later manager's
                // item goes to the end.
                var workspaceInfos = from x in workspaceManager.Workspaces
                    where x.IsDefault() == false
                    select CreateWorkspaceInfo(workspaceManager, x);

                foreach (var workspaceInfo in workspaceInfos)
                {
                    if (workspaceInfo is not null)
                    {
                        var existing = Workspaces.FirstOrDefault(x => x.FileName.EqualsIgnoreCase(workspaceInfo.FileName));
                        if (existing is not null)
                        {
                            Workspaces.Remove(existing);
                        }

                        Workspaces.Add(workspaceInfo);
                    }
                }
            }

            // Going from false to true fires OnAllSelectedChanged, which checks every item and
            // fills SelectedWorkspaces.
            AllSelected = true;
        }

        /// <summary>
        /// Returns an item for the first top-level XML file in the base directory whose root
        /// element is named Workspace, ignoring case, and whose Title element equals the workspace
        /// title exactly; returns null when no file matches. Every call rescans and parses the
        /// directory, so 3 workspaces and 10 files mean up to 30 reads.
        /// </summary>
        private WorkspaceInfo CreateWorkspaceInfo(IWorkspaceManager workspaceManager, IWorkspace workspace)
        {
            WorkspaceInfo workspaceInfo = null;

            var files = _directoryService.GetFiles(workspaceManager.BaseDirectory, "*.xml", System.IO.SearchOption.TopDirectoryOnly);
            foreach (var file in files)
            {
                try
                {
                    var contents = _fileService.ReadAllText(file);
                    var document = XDocument.Parse(contents);
                    if (document.Root is null || !document.Root.Name.LocalName.EqualsIgnoreCase("Workspace"))
                    {
                        Log.Debug("Skipped file '{0}', because is not a workspace file", file);
                        continue;
                    }

                    // Title is looked up without an XML namespace. A missing element gives null,
                    // which matches only a null workspace title.
                    var title = document.Root.Elements(XName.Get("Title")).FirstOrDefault()?.Value;
                    if (workspace.Title != title)
                    {
                        Log.Debug("Skipped workspace file '{0}', because title '{1}' doesn't match with the expected one '{2}'", file, title, workspace.Title);
                        continue;
                    }

                    workspaceInfo = new WorkspaceInfo(title, file);
                    // OnAllSelectedChanged later detaches and reattaches this handler, so each
                    // item still ends up with one.
                    workspaceInfo.PropertyChanged += OnWorkspaceInfoPropertyChanged;
                }
                catch (Exception ex)
                {
                    // A file that cannot be read or parsed is logged, and the scan moves on to the
                    // next file.
                    Log.Warning(ex);
                    continue;
                }

                // This is reached only after a match, so the first matching file wins.
                break;
            }

            return workspaceInfo;
        }

        protected override async Task CloseAsync()
        {
            RemoveWorkspacesPropertyChangedEventSubscriptions();

            await base.CloseAsync();
        }

        private void RemoveWorkspacesPropertyChangedEventSubscriptions()
        {
            foreach (var workspaceInfo in Workspaces)
            {
                workspaceInfo.PropertyChanged -= OnWorkspaceInfoPropertyChanged;
            }
        }

        public void OnAllSelectedChanged()
        {
            foreach (var workspaceInfo in Workspaces)
            {
                // Temporarily unsubscribe to avoid exceptions
                workspaceInfo.PropertyChanged -= OnWorkspaceInfoPropertyChanged;

                // Without detaching, each assignment would rebuild SelectedWorkspaces, recompute
                // AllSelected and revalidate once per item against a half-updated state.
                workspaceInfo.IsSelected = AllSelected;

                // ReSubscribe to listen for changes
                workspaceInfo.PropertyChanged += OnWorkspaceInfoPropertyChanged;
            }

            UpdateSelectedWorkspaces();
        }

        protected override void OnValidatingBusinessRules(IValidationContext validationContext)
        {
            if (Workspaces is not null)
            {
                // All returns true for an empty collection, so this error also appears when there
                // are no workspaces to list.
                if (Workspaces.All(info => !info.IsSelected))
                {
                    validationContext.Add(BusinessRuleValidationResult.CreateError(_languageService.GetString("BrirerenUi_CreateError_OneWorkspaceSelectionAtLeastIsRequired_Message")));
                }
            }
        }

        private void OnWorkspaceInfoPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.HasPropertyChanged(nameof(WorkspaceInfo.IsSelected)))
            {
                UpdateSelectedWorkspaces();

                using (SuspendChangeCallbacks())
                {
                    // Callbacks are suspended so that this assignment does not run
                    // OnAllSelectedChanged and force every item to one state. With 4 items and 3
                    // checked, 3 differs from 4, so AllSelected becomes false while the three stay
                    // checked. Validate(true) then reruns the at-least-one rule at once.
                    AllSelected = WizardPage.SelectedWorkspaces.Count == Workspaces.Count;

                    Validate(true);
                }
            }
        }

        private void UpdateSelectedWorkspaces()
        {
            // The page's list is refilled in place in the order of Workspaces, and the wizard's
            // summary and export read that same list.
            WizardPage.SelectedWorkspaces.ReplaceRange(from x in Workspaces
                                                       where x.IsSelected
                                                       select x);
        }
        #endregion
    }
}
