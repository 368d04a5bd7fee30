/*
 * Backs a support screen whose commands open the remote-help, support-package, feedback and
 * release-notes dialogs, switch every log listener to debug output, raise a test exception through
 * the exception handler, and run the export and import workspace wizards. All collaborators come
 * in through the constructor and are kept for the view model's whole life. InitializeAsync takes a
 * snapshot of update availability, the file-association command and expert mode, then subscribes
 * to expert-mode changes. CloseAsync removes that subscription so the service's event no longer
 * holds a reference to a closed view model. Expert mode is the only state that enables or disables
 * a command here: the crash-reporting test.
 */
namespace Brireren.ViewModels
{
    using System;
    using System.Threading.Tasks;
    using Catel;
    using Catel.IoC;
    using Catel.Logging;
    using Catel.MVVM;
    using Catel.Services;
    using Orc.AutomaticSupport;
    using Orc.AutomaticSupport.ViewModels;
    using Orc.Feedback;
    using Orc.Squirrel;
    using Orc.SupportPackage.ViewModels;
    using Orc.Wizard;
    using Brireren.CrashReporting;
    using Brireren.Services;
    using Brireren.Wizards.ExportWorkspaces.Models;
    using Brireren.Wizards.ImportWorkspaces.Models;

    public class SupportViewModel : ViewModelBase
    {
        #region Constants
        /// <summary>
        /// One logger shared by all instances; here it only records that the support-package dialog
        /// closed without producing a file.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof (SupportViewModel));

        #endregion
        #region Fields
        private readonly ApplicationInfo _applicationInfo;
        private readonly IAutomaticSupportService _automaticSupportService;
        private readonly ICommandManager _commandManager;
        private readonly IDependencyResolver _dependencyResolver;
        private readonly IExceptionHandlerService _exceptionHandlerService;
        private readonly IExpertModeService _expertModeService;
        private readonly ILanguageService _languageService;
        private readonly IMessageService _messageService;
        private readonly ISupportPackageUploadService _supportPackageUploadService;
        private readonly ITypeFactory _typeFactory;
        private readonly IUIVisualizerService _uiVisualizerService;
        private readonly IUpdateService _updateService;
        private readonly IViewModelFactory _viewModelFactory;
        private readonly IWizardService _wizardService;
        private readonly IZipWorkspacesService _zipWorkspacesService;
        #endregion
        #region Constructors
        /// <summary>
        /// Every dependency is required: each Argument.IsNotNull check throws before any field is
        /// assigned, so no half-built instance exists. The commands are built last, and only
        /// TestCrashReporting gets a can-execute check.
        /// </summary>
        public SupportViewModel(IUIVisualizerService uiVisualizerService, IDependencyResolver dependencyResolver, IAutomaticSupportService automaticSupportService, ApplicationInfo applicationInfo, IUpdateService updateService, ICommandManager commandManager, IExpertModeService expertModeService, IExceptionHandlerService exceptionHandlerService, IMessageService messageService, ILanguageService languageService, IWizardService wizardService, ITypeFactory typeFactory, IZipWorkspacesService zipWorkspacesService, ISupportPackageUploadService supportPackageUploadService, IViewModelFactory viewModelFactory)
        {
            Argument.IsNotNull(() => uiVisualizerService);
            Argument.IsNotNull(() => dependencyResolver);
            Argument.IsNotNull(() => automaticSupportService);
            Argument.IsNotNull(() => applicationInfo);
            Argument.IsNotNull(() => updateService);
            Argument.IsNotNull(() => commandManager);
            Argument.IsNotNull(() => expertModeService);
            Argument.IsNotNull(() => exceptionHandlerService);
            Argument.IsNotNull(() => messageService);
            Argument.IsNotNull(() => languageService);
            Argument.IsNotNull(() => wizardService);
            Argument.IsNotNull(() => typeFactory);
            Argument.IsNotNull(() => zipWorkspacesService);
            Argument.IsNotNull(() => supportPackageUploadService);
            Argument.IsNotNull(() => viewModelFactory);

            _uiVisualizerService = uiVisualizerService;
            _dependencyResolver = dependencyResolver;
            _automaticSupportService = automaticSupportService;
            _applicationInfo = applicationInfo;
            _updateService = updateService;
            _commandManager = commandManager;
            _expertModeService = expertModeService;
            _exceptionHandlerService = exceptionHandlerService;
            _messageService = messageService;
            _languageService = languageService;
            _wizardService = wizardService;
            _typeFactory = typeFactory;
            _zipWorkspacesService = zipWorkspacesService;
            _supportPackageUploadService = supportPackageUploadService;
            _viewModelFactory = viewModelFactory;

            FixItCommand = new TaskCommand(OnFixItExecuteAsync);
            CreateSupportPackage = new TaskCommand(OnCreateSupportPackageExecuteAsync);
            ProvideFeedback = new TaskCommand(OnProvideFeedbackExecuteAsync);
            EnableDetailedLogging = new Command(OnEnableDetailedLoggingExecute);
            ShowReleaseNotes = new TaskCommand(OnShowReleaseNotesExecuteAsync);
            TestCrashReporting = new TaskCommand(OnTestCrashReportingExecuteAsync, OnTestCrashReportingCanExecute);
            ExportWorkspaces = new TaskCommand(OnExportWorkspacesExecuteAsync);
            ImportWorkspaces = new TaskCommand(OnImportWorkspacesExecuteAsync);
        }
        #endregion
        #region Properties
        /// <summary>
        /// Stays false until EnableDetailedLogging runs, because UpdateLoggingInfo is only called
        /// from that command.
        /// </summary>
        public bool IsDebugLoggingEnabled { get; private set; }

        public bool IsUpdateSystemAvailable { get; private set { field = value; RaisePropertyChanged(nameof(IsUpdateSystemAvailable)); } }

        public bool CanAssociateFiles { get; private set { field = value; RaisePropertyChanged(nameof(CanAssociateFiles)); } }

        public bool IsInExpertMode { get; private set { field = value; RaisePropertyChanged(nameof(IsInExpertMode)); } }

        /// <summary>
        /// Always false; nothing in this class ever sets it.
        /// </summary>
        public bool IsInDebugMode => false;
        #endregion
        #region Methods
        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // These values are read once; of the three, only IsInExpertMode is kept current
            // afterwards, through the handler subscribed below.
            IsUpdateSystemAvailable = _updateService.IsUpdateSystemAvailable;
            // True only when a command with exactly this name has already been created in the
            // command manager at initialization time.
            CanAssociateFiles = _commandManager.IsCommandCreated("Application.FileAssociation");
            IsInExpertMode = _expertModeService.IsInExpertMode;
            _expertModeService.ModeChanged += OnExpertModeServiceModeChanged;
        }

        protected override async Task CloseAsync()
        {
            // Unsubscribing before the base close keeps the handler from updating a view model
            // that is shutting down.
            _expertModeService.ModeChanged -= OnExpertModeServiceModeChanged;

            await base.CloseAsync();
        }

        private void OnExpertModeServiceModeChanged(object sender, ExpertModeEventArgs e)
        {
            IsInExpertMode = _expertModeService.IsInExpertMode;
        }

        /// <summary>
        /// True only if every registered listener has debug enabled; the first listener with it off
        /// sets false and ends the loop, and with no listeners the result stays true. Example:
        /// three listeners where the second is off gives false after two checks.
        /// </summary>
        private void UpdateLoggingInfo()
        {
            var isDebugEnabled = true;
            foreach (var logListener in LogManager.GetListeners())
            {
                if (!logListener.IsDebugEnabled)
                {
                    isDebugEnabled = false;
                    break;
                }
            }

            IsDebugLoggingEnabled = isDebugEnabled;
        }
        #endregion

        #region ExportWorkspaces command
        public TaskCommand ExportWorkspaces { get; }

        private async Task OnExportWorkspacesExecuteAsync()
        {
            // Created through the type factory so the wizard's constructor dependencies are
            // resolved. The export only runs when the wizard closes with a true result; a
            // cancelled wizard leaves everything untouched.
            var wizard = _typeFactory.CreateInstance<ExportWorkspacesWizard>();
            var wizardResult = await _wizardService.ShowWizardAsync(wizard);
            if (wizardResult.Value)
            {
                await wizard.ExecuteAsync();
            }
        }
        #endregion

        #region ImportWorkspaces command
        public TaskCommand ImportWorkspaces { get; }

        private async Task OnImportWorkspacesExecuteAsync()
        {
            // Same flow as the export: the import runs only after the wizard reports a true
            // result.
            var wizard = _typeFactory.CreateInstance<ImportWorkspacesWizard>();
            var wizardResult = await _wizardService.ShowWizardAsync(wizard);
            if (wizardResult.Value)
            {
                await wizard.ExecuteAsync();
            }
        }
        #endregion

        #region FixIt command
        /// <summary>
        /// Gets the FixIt command.
        /// </summary>
        public TaskCommand FixItCommand { get; }

        /// <summary>
        /// Method to invoke when the FixIt command is executed.
        /// </summary>
        private Task OnFixItExecuteAsync()
        {
            // Set before the dialog opens so the remote-support service already carries the
            // application's abbreviation when the user requests help.
            _automaticSupportService.CommandLineParameters = _applicationInfo.General.Abbreviation;
            return _uiVisualizerService.ShowDialogAsync<RequestSupportViewModel>();
        }
        #endregion

        #region CreateSupportPackage
        public TaskCommand CreateSupportPackage { get; }

        private async Task OnCreateSupportPackageExecuteAsync()
        {
            // Built with no model and no extra context. After the dialog closes, an empty or null
            // LastSupportPackageFileName means the user closed it without creating a package, so
            // nothing further happens.
            var viewModel = (SupportPackageViewModel) _viewModelFactory.CreateViewModel(typeof(SupportPackageViewModel), null, null);
            await _uiVisualizerService.ShowDialogAsync(viewModel);
            if (string.IsNullOrEmpty(viewModel.LastSupportPackageFileName))
            {
                Log.Debug("No support package created, skipping confirmation message...");
                return;
            }

            // An upload is offered only when a support server is configured as non-blank text, and
            // it runs only if the user answers Yes; otherwise the package just stays on disk.
            if (!string.IsNullOrWhiteSpace(_applicationInfo.AutomaticSupport.SupportServer))
            {
                var uploadSupportPackageString = _languageService.GetString("BrirerenUi_SupportPackage_AutomaticallySend_Confirmation_Message");
                if (await _messageService.ShowAsync(uploadSupportPackageString, _applicationInfo.General.Name, MessageButton.YesNo, MessageImage.Question) == MessageResult.Yes)
                {
                    await _supportPackageUploadService.UploadAsync(viewModel.LastSupportPackageFileName);
                }
            }
        }
        #endregion

        #region ProvidingFeedback command
        public TaskCommand ProvideFeedback { get; }

        private Task OnProvideFeedbackExecuteAsync()
        {
            // Resolved from the container each time the command runs instead of being taken in the
            // constructor.
            var feedbackService = _dependencyResolver.Resolve<IFeedbackService>();
            return feedbackService.ProvideFeedbackAsync();
        }
        #endregion

        #region EnableLoggingToFile command
        public Command EnableDetailedLogging { get; }

        private void OnEnableDetailedLoggingExecute()
        {
            // Turns on the global flag and each listener's flag, then recomputes
            // IsDebugLoggingEnabled from the listeners so the property reflects their actual
            // state.
            LogManager.IsDebugEnabled = true;
            foreach (var logListener in LogManager.GetListeners())
            {
                logListener.IsDebugEnabled = true;
            }

            UpdateLoggingInfo();
        }
        #endregion

        #region ShowReleaseNotes command
        public TaskCommand ShowReleaseNotes { get; }

        private Task OnShowReleaseNotesExecuteAsync()
        {
            return _uiVisualizerService.ShowDialogAsync<ReleaseNotesViewModel>();
        }
        #endregion

        #region TestCrashReporting command
        public TaskCommand TestCrashReporting { get; }

        private bool OnTestCrashReportingCanExecute()
        {
            // Reads the current expert mode, which the ModeChanged handler keeps up to date.
            return IsInExpertMode;
        }

        private async Task OnTestCrashReportingExecuteAsync()
        {
            // The exception is really thrown and caught, rather than only constructed, so it
            // carries a stack trace when it reaches the exception handler.
            try
            {
                throw new Exception(_languageService.GetString("BrirerenUi_Exception_CrashReportingTestException_Message"));
            }
            catch (Exception ex)
            {
                await _exceptionHandlerService.HandleExceptionAsync(ex);

            }

            // Shown after the handler finishes, whatever the handler did with the exception.
            await _messageService.ShowAsync(_languageService.GetString("BrirerenUi_ShowAsync_PleaseCheckTheCrashReportingManagementConsole_Message"));
        }
        #endregion
    }
}
