// Stand-in for Orchestra's shell service, written for this project; holds only the members the project calls.
// Creates the ribbon shell (ribbon, main view and status bar from the registered IRibbonService) and
// runs the registered IApplicationInitializationService's five stages in their order around it. The shell gets its saved
// size back, and is handed to the application watchers (actions queued for its activation) and the close service; it becomes
// the main window whose close ends the program (App starts with an explicit shutdown mode). Its templates are built before
// the after-creating stage, so that stage finds the ribbon in the shell's visual tree although the shell is not shown yet.
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Catel.IoC;
using Catel.Logging;
using Fluent;

namespace Orchestra.Services
{
    public class ShellService : IShellService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ShellService));

        private readonly IServiceLocator _serviceLocator;

        public ShellService(IServiceLocator serviceLocator)
        {
            _serviceLocator = serviceLocator;
        }

        public Window Shell { get; private set; }

        public async Task<Window> CreateAsync()
        {
            var initializationService = _serviceLocator.IsTypeRegistered<IApplicationInitializationService>()
                ? _serviceLocator.ResolveType<IApplicationInitializationService>()
                : null;

            if (initializationService is not null)
            {
                await initializationService.InitializeBeforeShowingSplashScreenAsync();
                await initializationService.InitializeBeforeCreatingShellAsync();
            }

            Log.Debug("Creating the shell");

            var ribbonService = _serviceLocator.ResolveType<IRibbonService>();
            var dockPanel = new DockPanel();
            AddToDock(dockPanel, ribbonService.GetRibbon(), Dock.Top);
            AddToDock(dockPanel, ribbonService.GetStatusBar(), Dock.Bottom);
            var mainView = ribbonService.GetMainView();
            if (mainView is not null)
            {
                dockPanel.Children.Add(mainView);
            }

            Shell = new RibbonWindow { Content = dockPanel, WindowStartupLocation = WindowStartupLocation.CenterScreen };
            Shell.LoadWindowSize();
            ApplyTemplates(Shell);
            ApplicationWatcherBase.WatchShell(Shell);
            if (_serviceLocator.ResolveType<ICloseApplicationService>() is CloseApplicationService closeApplicationService)
            {
                closeApplicationService.WatchShell(Shell);
            }

            var application = Application.Current;
            if (application is not null)
            {
                // Windows shown before the shell (welcome wizard, EULA) end nothing; from here the shell's close ends the program.
                application.MainWindow = Shell;
                application.ShutdownMode = ShutdownMode.OnMainWindowClose;
            }

            if (initializationService is not null)
            {
                await initializationService.InitializeAfterCreatingShellAsync();
                await initializationService.InitializeBeforeShowingShellAsync();
            }

            if (initializationService?.ShowShell ?? true)
            {
                Shell.Show();
            }

            if (initializationService is not null)
            {
                await initializationService.InitializeAfterShowingShellAsync();
            }

            return Shell;
        }

        /// <summary>
        /// A window that was never shown has not built its template, so its content is not yet in its visual tree.
        /// </summary>
        private static void ApplyTemplates(DependencyObject element)
        {
            (element as FrameworkElement)?.ApplyTemplate();
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                ApplyTemplates(VisualTreeHelper.GetChild(element, i));
            }
        }

        private static void AddToDock(DockPanel dockPanel, FrameworkElement element, Dock dock)
        {
            if (element is null)
            {
                return;
            }

            DockPanel.SetDock(element, dock);
            dockPanel.Children.Add(element);
        }
    }
}
