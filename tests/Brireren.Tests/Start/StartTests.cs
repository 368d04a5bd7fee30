/*
 * Runs the application's start in a test process without WPF and checks what the start leaves
 * behind. Program.StartAsync runs the AppStart, registers one Ui object for every window-facing
 * service, adds a folder-based project reader and an application info built without a constructor,
 * and then lets StartWithoutWpf run the initialization steps that need no WPF. Ui records each
 * call it receives as a short string in Events, and the tests compare these against expected
 * sequences. Everything is registered in the shared default service locator, so each start adds to
 * what earlier starts left there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Brireren.Services;
using Catel.IoC;
using Catel.Logging;
using Catel.MVVM;
using Catel.Services;
using Orc.Controls;
using Orc.FilterBuilder;
using Orc.ProjectManagement;
using Orc.WorkspaceManagement;
using Orchestra.Services;
using Xunit;

namespace Brireren.Tests.Start
{
    /// <summary>
    /// 003's start. Its stage methods cannot run here: the first names SilentNotificationService and the second suspends the
    /// notification service, both WPF types, the third sizes the main window; so the steps of the stages that need no WPF
    /// are called in the shell's order.
    /// </summary>
    public class StartWithoutWpf : global::ProductSuiteManager.Services.ApplicationInitializationService
    {
        public StartWithoutWpf(ITypeFactory typeFactory, IServiceLocator serviceLocator, Orchestra.Services.ICloseApplicationService closeApplicationService)
            : base(typeFactory, serviceLocator, closeApplicationService)
        {
        }

        public async Task RunStepsWithoutWpfAsync()
        {
            // The steps follow the shell's order: registration and settings first, then the
            // post-plugin step, then commands, then the licence checks.
            RegisterTypes(ServiceLocator);
            InitializeSettings();
            // Stops at the snapshot notifications: the notification service is a WPF type.
            await Assert.ThrowsAsync<FileNotFoundException>(() => InitializeAfterPluginsInstantiationAsync(ServiceLocator));
            // This runs only after ThrowsAsync caught the expected FileNotFoundException;
            // ThrowsAsync also fails the test if the step stops throwing or throws another type.
            InitializeCommands(ServiceLocator.ResolveType<ICommandManager>());
            // A licence call that reached Ui would appear in Events as "licence"; the start test
            // expects Events to be empty.
            await CheckLicenseAsync();
            await CheckLicenseOnLocalNetworkAsync();
        }
    }

    /// <summary>
    /// The UI and window services: dispatcher, busy indicator, messages, tabs, instance lock, theme, window title; and the
    /// licence check, which shows dialogs. Records what they are asked to do.
    /// </summary>
    public class Ui : IDispatcherService, IPleaseWaitService, IMessageService, ITabService, IApplicationInstanceService, Orc.Theming.IBaseColorSchemeService,
        IApplicationTitleService, Brireren.Licensing.ILicenseValidationService
    {
        /// <summary>
        /// Every recorded call in order: "push" and "pop" for busy, "title", "lock" and "unlock",
        /// "licence", and the text of each message.
        /// </summary>
        public readonly List<string> Events = new List<string>();

        /// <summary>
        /// An empty default title; UpdateTitle only records that it was asked.
        /// </summary>
        public string DefaultTitle => string.Empty;
        public void UpdateTitle() => Events.Add("title");
        public Task CheckLicenseAsync() { Events.Add("licence"); return Task.CompletedTask; }
        public Task CheckLicenseOnLocalNetworkAsync() { Events.Add("licence"); return Task.CompletedTask; }
        public DateTime GetLicenseExpirationDateTime() => DateTime.MinValue;
        public event EventHandler<EventArgs> BaseColorSchemeChanged;
        public IReadOnlyList<string> GetAvailableBaseColorSchemes() => new[] { "Light" };
        public string GetBaseColorScheme() => "Light";
        public bool SetBaseColorScheme(string scheme) => true;
        public void Lock() => Events.Add("lock");
        public void Unlock() => Events.Add("unlock");

        /// <summary>
        /// Dispatches inline like FakeDispatcherService, so start code that posts to the UI thread
        /// finishes before the call returns.
        /// </summary>
        public void Invoke(Action action, bool onlyInvokeWhenNoAccess = false) => action();
        public Task InvokeAsync(Action action) { action(); return Task.CompletedTask; }
        public Task<T> InvokeAsync<T>(Func<T> func) => Task.FromResult(func());
        public Task InvokeTaskAsync(Func<Task> func) => func();
        public Task<T> InvokeTaskAsync<T>(Func<Task<T>> func) => func();
        public void BeginInvoke(Action action, bool onlyBeginInvokeWhenNoAccess = false) => action();

        /// <summary>
        /// The net number of Push calls; Push and Pop change it by one each and also log an event.
        /// </summary>
        public int ShowCounter { get; private set; }
        public void Push(string status = "") { ShowCounter++; Events.Add("push"); }
        public void Pop() { ShowCounter--; Events.Add("pop"); }
        public void UpdateStatus(string status) { }
        public void UpdateStatus(int currentItem, int totalItems, string statusFormat = "") { }
        public void Hide() { }
        public void Show(string status = "") { }

        /// <summary>
        /// Records only the message text, not the caption, and answers OK to every prompt.
        /// </summary>
        public Task<MessageResult> ShowAsync(string message, string caption = "", MessageButton button = MessageButton.OK, MessageImage icon = MessageImage.None) { Events.Add(message); return Task.FromResult(MessageResult.OK); }
        public Task<MessageResult> ShowErrorAsync(string message, string caption = "") => ShowAsync(message);
        public Task<MessageResult> ShowWarningAsync(string message, string caption = "") => ShowAsync(message);
        public Task<MessageResult> ShowInformationAsync(string message, string caption = "") => ShowAsync(message);

        /// <summary>
        /// The backing list, in insertion order; Tabs exposes it live.
        /// </summary>
        private readonly List<ITabItem> _tabs = new List<ITabItem>();
        public IEnumerable<ITabItem> Tabs => _tabs;
        public IEnumerable<ITabGroup> TabGroups => Enumerable.Empty<ITabGroup>();
        public ITabItem SelectedTab { get; private set; }
        public ITabGroup SelectedTabGroup => null;
        public event EventHandler<TabItemEventArgs> SelectedTabChanged;
        public event EventHandler<TabGroupEventArgs> SelectedTabGroupChanged;
        public event EventHandler<TabItemEventArgs> TabAdded;
        public event EventHandler<TabItemEventArgs> TabRemoved;
        public event EventHandler<TabGroupEventArgs> TabGroupAdded;
        public bool IsVisible(ITabItem tabItem) => true;
        public bool IsActive(ITabItem tabItem) => tabItem == SelectedTab;
        public bool IsActive(ITabGroup tabGroup) => false;
        public void Add(ITabGroup tabGroup) { }
        /// <summary>
        /// Appends at the end and, through Insert, raises TabAdded; it does not select the tab, so
        /// tests call Activate themselves.
        /// </summary>
        public void Add(ITabItem tabItem) => Insert(_tabs.Count, tabItem);
        public void Insert(int index, ITabItem tabItem) { _tabs.Insert(index, tabItem); TabAdded?.Invoke(this, new TabItemEventArgs(tabItem)); }
        /// <summary>
        /// Sets SelectedTab before raising SelectedTabChanged, so handlers that read it see the new
        /// tab; activating the same tab again raises the event again.
        /// </summary>
        public void Activate(ITabItem tabItem) { SelectedTab = tabItem; SelectedTabChanged?.Invoke(this, new TabItemEventArgs(tabItem)); }
        public void Remove(ITabItem tabItem) => _tabs.Remove(tabItem);
    }

    public static class Program
    {
        /// <summary>
        /// Runs 003's App start (log listeners, every part's ModuleInitializer), with the UI fakes and an application info built without its
        /// constructor (which reads the program's icon, a WPF image).
        /// </summary>
        public static async Task<Ui> StartAsync()
        {
            // Clears the listeners left by an earlier start, so the log listener test finds
            // exactly one listener of each type after AppStart adds them.
            LogManager.ClearListeners();
            global::ProductSuiteManager.AppStart.Run();
            var serviceLocator = ServiceLocator.Default;
            var ui = new Ui();
            // One Ui instance stands behind all eight services, so every recorded event lands in
            // the same Events list.
            serviceLocator.RegisterInstance<IDispatcherService>(ui);
            serviceLocator.RegisterInstance<IPleaseWaitService>(ui);
            serviceLocator.RegisterInstance<IMessageService>(ui);
            serviceLocator.RegisterInstance<ITabService>(ui);
            serviceLocator.RegisterInstance<IApplicationInstanceService>(ui);
            serviceLocator.RegisterInstance<Orc.Theming.IBaseColorSchemeService>(ui);
            serviceLocator.RegisterInstance<IApplicationTitleService>(ui);
            serviceLocator.RegisterInstance<Brireren.Licensing.ILicenseValidationService>(ui);
            // Registered as a type so the project manager resolves this reader, which treats any
            // readable folder as a project.
            serviceLocator.RegisterType<IProjectReader, FolderProjectReader>();

            // GetUninitializedObject creates the instance without running any constructor, so
            // every field starts at its default; only General and FileAssociations are set below.
            var applicationInfo = (ApplicationInfo)RuntimeHelpers.GetUninitializedObject(typeof(global::ProductSuiteManager.ProductSuiteManagerApplicationInfo));
            var general = (GeneralInfo)RuntimeHelpers.GetUninitializedObject(typeof(GeneralInfo));
            general.Name = "Brireren tests";
            general.Company = "Brireren";
            typeof(ApplicationInfo).GetProperty(nameof(ApplicationInfo.General)).SetValue(applicationInfo, general);
            typeof(ApplicationInfo).GetProperty(nameof(ApplicationInfo.FileAssociations)).SetValue(applicationInfo, new FileAssociationsInfo());

            serviceLocator.RegisterInstance(applicationInfo);

            // Created through the type factory so that its three constructor arguments come from
            // the locator filled above.
            var start = (StartWithoutWpf)TypeFactory.Default.CreateInstance(typeof(StartWithoutWpf));
            await start.RunStepsWithoutWpfAsync();
            return ui;
        }

        public static string NewProjectFolder()
        {
            // A new folder under the temp path on each call, named by a GUID without dashes, so
            // projects from different tests never share a location.
            var folder = Path.Combine(Path.GetTempPath(), "brireren-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }

    public class FolderProject : ProjectBase
    {
        public FolderProject(string location)
            : base(location)
        {
        }
    }

    /// <summary>
    /// A project is a folder; one holding a file named "broken" cannot be read.
    /// </summary>
    public class FolderProjectReader : ProjectReaderBase
    {
        protected override Task<IProject> ReadFromLocationAsync(string location)
        {
            // A file named broken makes the read throw; the failing-load test uses this to check
            // the reported message.
            if (File.Exists(Path.Combine(location, "broken")))
            {
                throw new InvalidDataException("The project is broken");
            }

            return Task.FromResult<IProject>(new FolderProject(location));
        }
    }

    public class StartTests
    {
        /// <summary>
        /// Resolved from the default locator on each use, so it follows the most recent start.
        /// </summary>
        private static IProjectManager ProjectManager => ServiceLocator.Default.ResolveType<IProjectManager>();

        [Fact]
        public async Task StartBindsEveryCommandWithAContainerAndSkipsLicenceChecks()
        {
            var ui = await Program.StartAsync();

            var commandManager = ServiceLocator.Default.ResolveType<ICommandManager>();
            // A command counts as unbound when its composite command holds no inner commands; the
            // cast expects every registered command to be a CompositeCommand.
            var unbound = commandManager.GetCommands().Where(x => !((CompositeCommand)commandManager.GetCommand(x)).GetCommands().Any());
            Assert.Empty(unbound);
            Assert.Contains("Application.FileAssociation", commandManager.GetCommands());
            // No UI events at all: no busy indicator, title, message or licence call during the
            // start.
            Assert.Empty(ui.Events);
        }

        [Fact]
        public void TheProgramStartsEachPartAfterThePartsItReferences()
        {
            // The parts' assembly names, in the order the start runs them.
            var parts = global::ProductSuiteManager.AppStart.Parts.Select(x => x.Assembly.GetName().Name).ToList();

            // Eight distinct assemblies; a part listed twice would not raise the count.
            Assert.Equal(8, parts.Distinct().Count());
            for (var i = 0; i < parts.Count; i++)
            {
                // IndexOf returns -1 for referenced assemblies that are not parts, such as
                // framework ones, so they pass; if part 2 referenced part 5, index 5 is not below
                // 2 and the check fails.
                var references = global::ProductSuiteManager.AppStart.Parts[i].Assembly.GetReferencedAssemblies().Select(x => parts.IndexOf(x.Name));
                Assert.All(references, index => Assert.True(index < i, $"{parts[i]} starts before a part it references"));
            }
        }

        [Fact]
        public async Task TheStartAddsTheLogListenersThatTheProgramReads()
        {
            await Program.StartAsync();
            // A GUID makes the line unique, so a match cannot come from an earlier run's log file.
            var line = "Logged for every listener " + Guid.NewGuid();

            LogManager.GetLogger(typeof(StartTests)).Info(line);

            var listeners = LogManager.GetListeners().ToList();
            // Single also fails the test if there is no FileLogListener or more than one.
            Assert.Contains(line, File.ReadAllText(listeners.OfType<FileLogListener>().Single().FilePath));
            Assert.Contains(listeners.OfType<RollingInMemoryLogListener>().Single().GetLogEntries(), x => x.Message == line);
            Assert.Contains(listeners.OfType<LogViewerLogListener>().Single().GetLogEntries(), x => x.Message == line);
        }

        [Fact]
        public async Task LoadingAProjectShowsBusyUpdatesTheTitleAndInvalidatesCommands()
        {
            var ui = await Program.StartAsync();
            // Drops the start's events, so only the load's events are compared.
            ui.Events.Clear();
            var invalidations = 0;
            // Counts how often Project.Close raises CanExecuteChanged during the load.
            ServiceLocator.Default.ResolveType<ICommandManager>().GetCommand("Project.Close").CanExecuteChanged += (sender, e) => invalidations++;

            var folder = Program.NewProjectFolder();

            Assert.True(await ProjectManager.LoadAsync(folder));

            // The busy indicator is shown and hidden once, then the title is updated; any message
            // would add another entry.
            Assert.Equal(new[] { "push", "pop", "title" }, ui.Events);
            Assert.True(invalidations > 0);
            // Recently used items are matched by Name, which the test expects to hold the folder
            // path.
            Assert.Contains(folder, ServiceLocator.Default.ResolveType<IRecentlyUsedItemsService>().Items.Select(x => x.Name));
        }

        [Fact]
        public async Task AFailingLoadIsReported()
        {
            var ui = await Program.StartAsync();
            ui.Events.Clear();
            var folder = Program.NewProjectFolder();
            // The marker file makes FolderProjectReader throw, so the load fails.
            File.WriteAllText(Path.Combine(folder, "broken"), string.Empty);

            Assert.False(await ProjectManager.LoadAsync(folder));

            // Only the first two events are fixed; the last one holds the reported message.
            Assert.Equal(new[] { "push", "pop" }, ui.Events.Take(2));
            // The expected message begins with the fixed text, a line break, and the folder path
            // in single quotes.
            Assert.StartsWith($"Failed to load project from the following location:{Environment.NewLine}'{folder}'", ui.Events.Last());
        }

        [Fact]
        public async Task ScopeKeepsFilterSchemesAndLastWorkspaceOfTheProject()
        {
            await Program.StartAsync();
            var serviceLocator = ServiceLocator.Default;
            // Data is registered directly with the scope manager rather than through a tab.
            await serviceLocator.ResolveType<IScopeManager>().RegisterScopeAsync("Data");
            var folder = Program.NewProjectFolder();

            await ProjectManager.LoadAsync(folder);
            var filterSchemeManager = serviceLocator.ResolveType<IFilterSchemeManager>("Data");
            filterSchemeManager.FilterSchemes.Schemes.Add(new FilterScheme(typeof(object), "Large orders"));
            await filterSchemeManager.UpdateFiltersAsync();
            var workspaceManager = serviceLocator.ResolveType<IWorkspaceManager>("Data");
            await workspaceManager.AddAsync(new Workspace { Title = "Analysis" }, true);
            await workspaceManager.StoreAndSaveAsync();
            // The same folder is closed and loaded again; the assertions then read the Data
            // managers' state.
            await ProjectManager.CloseAsync();

            await ProjectManager.LoadAsync(folder);

            Assert.Equal(new[] { "Large orders" }, serviceLocator.ResolveType<IFilterSchemeManager>("Data").FilterSchemes.Schemes.Select(x => x.Title));
            Assert.Equal("Analysis", serviceLocator.ResolveType<IWorkspaceManager>("Data").Workspace.Title);
        }
    }
}
