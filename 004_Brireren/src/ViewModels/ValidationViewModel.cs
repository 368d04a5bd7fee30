/*
 * Shows validation results either for a context passed in or by validating the active project
 * during initialization, and keeps the context together with a short text summary. The Open and
 * Copy commands forward to the first child ValidationContextViewModel and stay disabled while no
 * such child exists.
 */
namespace Brireren.ViewModels
{
    using System.Linq;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Data;
    using Catel.Logging;
    using Catel.MVVM;
    using Catel.Services;
    using Orc.Controls;
    using Orc.ProjectManagement;
    using Brireren.Services;

    public class ValidationViewModel : ViewModelBase
    {
        #region Constants
        private static readonly ILog Log = LogManager.GetLogger(typeof (ValidationViewModel));
        #endregion

        #region Fields
        private readonly IProjectValidator _projectValidator;
        private readonly IProjectManager _projectManager;
        private readonly IPleaseWaitService _pleaseWaitService;
        private readonly IValidationSummaryService _validationSummaryService;
        private readonly IValidationContext _injectedValidationContext;
        #endregion

        #region Constructors
        /// <summary>
        /// validationContext is not checked and may be null; the second constructor passes null,
        /// which makes initialization validate the active project instead.
        /// </summary>
        public ValidationViewModel(IValidationContext validationContext, IProjectValidator projectValidator, IProjectManager projectManager, IPleaseWaitService pleaseWaitService, IValidationSummaryService validationSummaryService)
        {
            Argument.IsNotNull(() => projectValidator);
            Argument.IsNotNull(() => projectManager);
            Argument.IsNotNull(() => pleaseWaitService);
            Argument.IsNotNull(() => validationSummaryService);

            _projectValidator = projectValidator;
            _projectManager = projectManager;
            _pleaseWaitService = pleaseWaitService;
            _validationSummaryService = validationSummaryService;
            _injectedValidationContext = validationContext;

            IsValidationResultsTitleVisible = true;

            Open = new Command(OnOpenExecute, OnOpenCanExecute);
            Copy = new Command(OnCopyExecute, OnCopyCanExecute);
        }

        public ValidationViewModel(IProjectValidator projectValidator, IProjectManager projectManager, IPleaseWaitService pleaseWaitService, IValidationSummaryService validationSummaryService)
            : this(null, projectValidator, projectManager, pleaseWaitService, validationSummaryService)
        {

        }
        #endregion

        #region Properties
        public override string Title => "Validation";

        public bool IsValidationResultsTitleVisible { get; set; }

        public bool HasInjectedValidationContext => _injectedValidationContext is not null;

        public IValidationContext ValidationContext { get; private set { field = value; RaisePropertyChanged(nameof(ValidationContext)); } }

        public string ValidationResults { get; private set { field = value; RaisePropertyChanged(nameof(ValidationResults)); } }
        #endregion

        #region Commands
        public Command Open { get; private set; }

        /// <summary>
        /// Returns false until a ValidationContextViewModel child is attached; after that it
        /// mirrors the child's own Open command.
        /// </summary>
        private bool OnOpenCanExecute()
        {
            var viewModel = GetValidationContextViewModel();
            if (viewModel is null)
            {
                return false;
            }

            return viewModel.Open.CanExecute(null);
        }

        private void OnOpenExecute()
        {
            var viewModel = GetValidationContextViewModel();
            viewModel?.Open.Execute(null);
        }

        public Command Copy { get; private set; }

        /// <summary>
        /// Same forwarding as Open: false without a child, otherwise the child's Copy check.
        /// </summary>
        private bool OnCopyCanExecute()
        {
            var viewModel = GetValidationContextViewModel();
            if (viewModel is null)
            {
                return false;
            }

            return viewModel.Copy.CanExecute(null);
        }

        private void OnCopyExecute()
        {
            var viewModel = GetValidationContextViewModel();
            viewModel?.Copy.Execute(null);
        }
        #endregion

        #region Methods
        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync().ConfigureAwait(false);

            // A supplied context is shown as it is, and no validation is run for it.
            if (HasInjectedValidationContext)
            {
                UpdateValidationContext(_injectedValidationContext);
            }
            else
            {
                await ValidateAsync();
            }
        }

        private ValidationContextViewModel GetValidationContextViewModel()
        {
            // The as-cast after FirstOrDefault yields null when there is no matching child, which
            // the command checks above rely on.
            var viewModel = GetChildViewModels().FirstOrDefault(x => x is ValidationContextViewModel) as ValidationContextViewModel;
            return viewModel;
        }

        private async Task ValidateAsync()
        {
            // The please-wait indicator stays up for the whole using block, including the awaited
            // validation, and is removed when the block exits.
            using (_pleaseWaitService.PushInScope())
            {
                Log.Info("Validating project");

                // Placeholder text that the summary replaces once validation finishes.
                ValidationResults = "Validating...";
                var project = _projectManager.ActiveProject;
                var validationContext = await _projectValidator.ValidateProjectAsync(project);
                UpdateValidationContext(validationContext);

                Log.Info("Validated project");
            }
        }

        /// <summary>
        /// The context and its summary are set together, so the text always describes the context
        /// that is currently shown.
        /// </summary>
        private void UpdateValidationContext(IValidationContext validationContext)
        {
            ValidationContext = validationContext;
            ValidationResults = _validationSummaryService.GetShortSummary(validationContext);
        }
        #endregion
    }
}
