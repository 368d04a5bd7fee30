/*
 * Hooks into the application's startup sequence. Before the main window exists, it parses the
 * command line into a context object, registers that object in the service locator and swaps the
 * semantic version comparer. After the window exists, it sizes and centres the window and puts a
 * custom window-commands view in its title bar. It also creates the named commands and maps each
 * service interface to its implementation, so that constructor injection can resolve them later.
 * Each override calls its base version so the default steps still happen.
 */
namespace ProductSuiteManager.Services
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using Catel.IoC;
    using Catel.MVVM;
    using Controls;
    using Brireren.Services;
    using Orc.CommandLine;
    using Orchestra;
    using Orchestra.Services;
    using Views;
    using Fluent;

    public class ApplicationInitializationService : Brireren.Services.ApplicationInitializationServiceBase
    {
        public ApplicationInitializationService(ITypeFactory typeFactory, IServiceLocator serviceLocator, ICloseApplicationService closeApplicationService)
            : base(typeFactory, serviceLocator, closeApplicationService)
        {
            // We are handling this ourselves in the custom license manager view
            SkipLicenseChecks = true;
        }

        /// <summary>
        /// Runs before the shell is built, so anything that resolves the command-line context or
        /// compares versions while the shell is created sees the parsed values and the custom
        /// ordering.
        /// </summary>
        public override Task InitializeBeforeCreatingShellAsync()
        {
            var commandLineParser = ServiceLocator.ResolveType<ICommandLineParser>();

            var context = new CommandLine.ProductSuiteManagerCommandLineContext();
            // Element zero of GetCommandLineArgs is the program path, so it is skipped; a launch
            // with two arguments gives the parser a two-element array.
            var arguments = Environment.GetCommandLineArgs().Skip(1).ToArray();
            commandLineParser.Parse(arguments, context);

            // Registering this filled instance lets later constructors that take the context type
            // receive the values just parsed.
            ServiceLocator.RegisterInstance(context);

            // Custom
            SemVersion.SemanticVersion.ChangeComparer(new CustomVersionComparer());

            return base.InitializeBeforeCreatingShellAsync();
        }

        public override Task InitializeAfterCreatingShellAsync()
        {
            var mainWindow = Application.Current.MainWindow as RibbonWindow;
            // On every start, the window is forced to a restored 1200 by 800 size, centred on
            // screen.
            mainWindow.WindowState = WindowState.Normal;
            mainWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            mainWindow.Width = 1200d;
            mainWindow.Height = 800d;

            // To fix maximize issues: /WPF.RibbonWindow/Maximized-window-Overlaps-the-Taskbar-t47508
            mainWindow.SetMaximumWidthAndHeight();

            // The custom view becomes the title-bar command area and replaces whatever collection
            // was assigned before.
            var windowCommands = new WindowCommands();
            windowCommands.Items.Add(new WindowCommandsView());

            mainWindow.WindowCommands = windowCommands;

            return base.InitializeAfterCreatingShellAsync();
        }

        protected override void InitializeCommands(ICommandManager commandManager)
        {
            base.InitializeCommands(commandManager);

            // Commands are created from the named members of these command-container types as
            // strings, so a rename there must be made here as well.
            commandManager.CreateCommandWithGesture(typeof(Brireren.AppCommands.Application), "Exit");
            commandManager.CreateCommandWithGesture(typeof(Brireren.AppCommands.Application), "About");

            commandManager.CreateCommandWithGesture(typeof(Commands.Product), "Run");
            commandManager.CreateCommandWithGesture(typeof(Commands.Product), "OpenDirectory");
            commandManager.CreateCommandWithGesture(typeof(Commands.Product), "OpenDataDirectory");

            commandManager.CreateCommandWithGesture(typeof(Commands.Actions), "Add");
            commandManager.CreateCommandWithGesture(typeof(Commands.Actions), "Remove");
            commandManager.CreateCommandWithGesture(typeof(Commands.Actions), "Clear");
            commandManager.CreateCommandWithGesture(typeof(Commands.Actions), "Apply");
        }

        protected override void RegisterTypes(IServiceLocator serviceLocator)
        {
            base.RegisterTypes(serviceLocator);

            // Custom Catel
            serviceLocator.RegisterType<Managers.IActionManager, Managers.ActionManager>();

            // Custom services
            serviceLocator.RegisterType<IActionService, ActionService>();
            serviceLocator.RegisterType<IApplicationStateService, ApplicationStateService>();
            serviceLocator.RegisterType<IDownloadService, DownloadService>();
            serviceLocator.RegisterType<IReleaseInfoParserService, ReleaseInfoParserService>();
            serviceLocator.RegisterType<IActionSerializationService, ActionSerializationService>();
            serviceLocator.RegisterType<IAdvertisementService, AdvertisementService>();
            serviceLocator.RegisterType<ITempFileService, TempFileService>();
            serviceLocator.RegisterType<IApplyUpdateService, ApplyUpdateService>();
            serviceLocator.RegisterType<IConfigurationReaderService, ConfigurationReaderService>();
            serviceLocator.RegisterType<IFixerService, FixerService>();
            serviceLocator.RegisterType<IDeploymentCatalogService, DeploymentCatalogService>();
        }
    }
}
