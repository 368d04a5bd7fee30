/*
 * Sets the window title from the application's name and informational version. It mirrors the
 * application state service's changes into State for the view, listening for StateChanged only
 * between initialization and close, and logs when running elevated.
 */
namespace ProductSuiteManager.ViewModels
{
    using System;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Logging;
    using Catel.MVVM;
    using Orchestra.Services;
    using Services;

    public class MainViewModel : ViewModelBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(MainViewModel));

        private readonly IApplicationStateService _applicationStateService;

        public MainViewModel(IApplicationStateService applicationStateService, IAboutInfoService aboutInfoService)
        {
            Argument.IsNotNull(() => applicationStateService);
            Argument.IsNotNull(() => aboutInfoService);

            _applicationStateService = applicationStateService;

            var aboutInfo = aboutInfoService.GetAboutInfo();

            Title = $"{aboutInfo.Name} - {aboutInfo.InformationalVersion}";
        }

        /// <summary>
        /// Holds the enum's default until the first StateChanged event arrives.
        /// </summary>
        public ApplicationState State { get; private set; }

        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // Subscribed here and removed in CloseAsync, so the service keeps no reference to a
            // closed view model.
            _applicationStateService.StateChanged += OnApplicationStateServiceStateChanged;

            if (ElevationHelper.IsRunningElevated)
            {
                Log.Info("Running in elevated mode");
            }
        }

        protected override async Task CloseAsync()
        {
            _applicationStateService.StateChanged -= OnApplicationStateServiceStateChanged;

            await base.CloseAsync();
        }

        private void OnApplicationStateServiceStateChanged(object? sender, ApplicationStateEventArgs e)
        {
            State = e.NewState;
            RaisePropertyChanged(nameof(State));
        }
    }
}
