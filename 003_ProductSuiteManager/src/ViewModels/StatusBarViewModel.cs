/*
 * Exposes two status flags for the status bar: whether the process runs elevated and whether the
 * command line asked for a dry run, both read once during initialization.
 */
namespace ProductSuiteManager.ViewModels
{
    using Catel;
    using Catel.MVVM;
    using Catel.Threading;
    using Managers;
    using ProductSuiteManager.CommandLine;
    using ProductSuiteManager.Services;
    using System.Threading.Tasks;
    using System.Windows;

    public class StatusBarViewModel : ViewModelBase
    {
        #region Fields
        private readonly ProductSuiteManagerCommandLineContext _commandLineContext;
        #endregion

        #region Constructors
        public StatusBarViewModel(ProductSuiteManagerCommandLineContext commandLineContext)
        {
            Argument.IsNotNull(() => commandLineContext);

            _commandLineContext = commandLineContext;
        }
        #endregion

        #region Properties
        public bool IsElevated { get; private set; }
        public bool IsDryRun { get; private set; }
        #endregion

        #region Methods
        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // Both flags stay false until InitializeAsync runs and are not read again afterwards,
            // so a later change to the command-line context is not reflected.
            IsElevated = ElevationHelper.IsRunningElevated;
            IsDryRun = _commandLineContext.IsDryRun;
            RaisePropertyChanged(string.Empty);
        }
        #endregion
    }
}
