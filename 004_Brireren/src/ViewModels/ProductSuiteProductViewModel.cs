/*
 * Represents one suite product on the product-suite screen: whether it is installed, its installed
 * channels sorted by deployment channel, and the single channel when exactly one is installed. Two
 * replaceable commands act on it. One starts a channel's executable path; the other opens the
 * product website. Both command properties fall back to built-in defaults whenever they are set to
 * null, so a view can override them but cannot leave them empty. Update recomputes this state from
 * the Application, both at construction and again at initialization.
 */
using System.Linq;
using System.Threading.Tasks;
using Catel;
using Catel.Collections;
using Catel.Data;
using Catel.MVVM;
using Catel.Services;

namespace Brireren.ViewModels
{
    using Catel.Data;
    using System.Windows.Input;

    public class ProductSuiteProductViewModel : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Used to start both channel executables and product websites.
        /// </summary>
        private readonly IProcessService _processService;
        private readonly IDispatcherService _dispatcherService;
        #endregion

        #region Constructors
        public ProductSuiteProductViewModel(Application application, IProcessService processService, IDispatcherService dispatcherService)
        {
            Argument.IsNotNull("application", application);
            Argument.IsNotNull("processService", processService);
            Argument.IsNotNull("dispatcherService", dispatcherService);

            Application = application;
            _processService = processService;
            _dispatcherService = dispatcherService;

            // Must exist before the constructor calls Update, since Update fills it through
            // ReplaceRange.
            InstalledChannels = new FastObservableCollection<ApplicationChannel>();

            DefaultApplicationCommand = new Command<ApplicationChannel?>(OnDefaultApplicationCommandExecute);
            DefaultNotInstalledApplicationCommand = new Command<Application?>(OnDefaultNotInstalledApplicationCommandExecute);
            
            // Assigning here triggers the change callbacks, which see non-null values and leave
            // them unchanged.
            ApplicationCommand = DefaultApplicationCommand;
            NotInstalledApplicationCommand = DefaultNotInstalledApplicationCommand;

            Update();
        }
        #endregion

        #region Properties
        public Application Application
        {
            get { return GetValue<Application>(ApplicationProperty); }
            private set { SetValue(ApplicationProperty, value); }
        }

        public static readonly PropertyData ApplicationProperty = RegisterProperty(nameof(Application), typeof(Application), null);

        public bool IsInstalled
        {
            get { return GetValue<bool>(IsInstalledProperty); }
            private set { SetValue(IsInstalledProperty, value); }
        }

        public static readonly PropertyData IsInstalledProperty = RegisterProperty(nameof(IsInstalled), typeof(bool), null);

        /// <summary>
        /// Set only when exactly one channel is installed. For example, three channels with one
        /// installed gives that channel, while zero or two installed channels give null.
        /// </summary>
        public ApplicationChannel? SingleChannel
        {
            get { return GetValue<ApplicationChannel?>(SingleChannelProperty); }
            private set { SetValue(SingleChannelProperty, value); }
        }

        public static readonly PropertyData SingleChannelProperty = RegisterProperty(nameof(SingleChannel), typeof(ApplicationChannel), null);

        public ICommand ApplicationCommand
        {
            get { return GetValue<ICommand>(ApplicationCommandProperty); }
            set { SetValue(ApplicationCommandProperty, value); }
        }

        /// <summary>
        /// The change callback restores the default command whenever null is assigned.
        /// </summary>
        public static readonly PropertyData ApplicationCommandProperty = RegisterProperty(nameof(ApplicationCommand), typeof(ICommand), null,
            (sender, e) => ((ProductSuiteProductViewModel)sender).OnApplicationCommandChanged());

        public ICommand NotInstalledApplicationCommand
        {
            get { return GetValue<ICommand>(NotInstalledApplicationCommandProperty); }
            set { SetValue(NotInstalledApplicationCommandProperty, value); }
        }

        public static readonly PropertyData NotInstalledApplicationCommandProperty = RegisterProperty(nameof(NotInstalledApplicationCommand), typeof(ICommand), null,
            (sender, e) => ((ProductSuiteProductViewModel)sender).OnNotInstalledApplicationCommandChanged());

        public FastObservableCollection<ApplicationChannel> InstalledChannels
        {
            get { return GetValue<FastObservableCollection<ApplicationChannel>>(InstalledChannelsProperty); }
            private set { SetValue(InstalledChannelsProperty, value); }
        }

        public static readonly PropertyData InstalledChannelsProperty = RegisterProperty(nameof(InstalledChannels), typeof(FastObservableCollection<ApplicationChannel>), null);

        private void OnApplicationCommandChanged()
        {
            // Reassigning from inside the change callback fires it once more; that second call
            // sees a non-null value and stops.
            if (ApplicationCommand is null)
            {
                ApplicationCommand = DefaultApplicationCommand;
            }
        }

        private void OnNotInstalledApplicationCommandChanged()
        {
            if (NotInstalledApplicationCommand is null)
            {
                NotInstalledApplicationCommand = DefaultNotInstalledApplicationCommand;
            }
        }
        #endregion

        #region Commands
        public ICommand DefaultApplicationCommand { get; private set; }

        /// <summary>
        /// A null parameter is ignored. Otherwise the channel's Path is started with an empty
        /// argument string.
        /// </summary>
        private void OnDefaultApplicationCommandExecute(ApplicationChannel? parameter)
        {
            if (parameter is null)
            {
                return;
            }

            _processService.StartProcess(parameter.Path, string.Empty);
        }

        public ICommand DefaultNotInstalledApplicationCommand { get; private set; }

        /// <summary>
        /// Returns without starting a process when the application is null or its Website is null
        /// or empty.
        /// </summary>
        private void OnDefaultNotInstalledApplicationCommandExecute(Application? parameter)
        {
            if (parameter is null)
            {
                return;
            }

            if (string.IsNullOrEmpty(parameter.Website))
            {
                return;
            }

            _processService.StartProcess(parameter.Website, string.Empty);
        }
        #endregion

        #region Overrides of ViewModelBase
        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // Runs Update again after base initialization; the constructor has already run it
            // once.
            Update();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Copies the installed flag from the Application and keeps only its installed channels,
        /// ordered by DeploymentChannel. SingleChannel is then derived from the count of that
        /// filtered collection.
        /// </summary>
        private void Update()
        {
            var application = Application;

            IsInstalled = application.IsInstalled;

            InstalledChannels.ReplaceRange(application.Channels.Where(x => x.IsInstalled).OrderBy(x => x.DeploymentChannel));
            
            SingleChannel = InstalledChannels.Count == 1 ? InstalledChannels.First() : null;

            // Raised for the collection property itself, because ReplaceRange changes the contents
            // without replacing the property value.
            RaisePropertyChanged(nameof(InstalledChannels));
        }
        #endregion
    }
}
