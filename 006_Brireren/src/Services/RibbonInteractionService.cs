/*
 * Connects the application's Fluent ribbon to the rest of the program. Initialize uses the ribbon
 * passed in or finds one in the main window, registers it in the service locator, adds the
 * account, documentation, deployment-channel and about items and starts the project watchers. It
 * also keeps the ribbon's Backstage menu so CloseBackstageAsync can close it later.
 */
namespace Brireren.Services
{
    using System.Threading.Tasks;
    using Catel;
    using Catel.IoC;
    using Catel.Logging;
    using Fluent;
    using Catel.Services;
    using Brireren.ProjectManagement;
    using Catel.Windows;
    using Catel.Threading;
    using Orchestra;

    public class RibbonInteractionService : IRibbonInteractionService
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(RibbonInteractionService));
        private readonly IServiceLocator _serviceLocator;
        private readonly IDispatcherService _dispatcherService;
        /// <summary>
        /// Set only by Initialize; stays null when no ribbon was found or its menu is not a
        /// Backstage, and CloseBackstageAsync then does nothing.
        /// </summary>
        private Backstage _backstage;
        #endregion

        #region Constructors
        public RibbonInteractionService(IServiceLocator serviceLocator, IDispatcherService dispatcherService)
        {
            Argument.IsNotNull(() => serviceLocator);

            _serviceLocator = serviceLocator;
            _dispatcherService = dispatcherService;
        }
        #endregion

        #region Methods
        public void Initialize(Ribbon? ribbon = null)
        {
            if (ribbon is null)
            {
                ribbon = FindRibbon();
            }

            // Without a ribbon nothing is registered, no buttons are added and no watchers start.
            if (ribbon is null)
            {
                // Don't throw an exception, it can be valid that there is no ribbon
                return;
            }

            Log.Debug("Registering ribbon in service locator");

            _backstage = ribbon.Menu as Backstage;
            _serviceLocator.RegisterInstance(ribbon);

            ribbon.AddAccountStatus();
            ribbon.AddDocumentationButton();
            ribbon.AddDeploymentChannel();
            ribbon.AddAboutButton().AddWindowResizeContextMenu();

            InitializeProjectWatchers();
        }

        /// <summary>
        /// Virtual so subclasses can register other watchers; the watcher is created immediately.
        /// </summary>
        protected virtual void InitializeProjectWatchers()
        {
            _serviceLocator.RegisterTypeAndInstantiate<CloseRibbonBackstageProjectWatcher>();
        }

        private Ribbon? FindRibbon()
        {
            var app = System.Windows.Application.Current;
            var mainWindow = app?.MainWindow;
            if (mainWindow is null)
            {
                return null;
            }

            // Searches the main window's visual tree; returns null while there is no application
            // or main window.
            return mainWindow.FindVisualDescendantByType<Ribbon>();
        }

        public Task CloseBackstageAsync()
        {
            var backstage = _backstage;
            if (backstage is null)
            {
                return TaskHelper.Completed;
            }

            return _dispatcherService.InvokeAsync(() =>
            {
                // IsOpen is checked on the UI thread; SetCurrentValue closes the menu without
                // replacing a binding on IsOpen.
                if (backstage.IsOpen)
                {
                    backstage.SetCurrentValue(Backstage.IsOpenProperty, false);
                }
            });
        }
        #endregion
    }
}
