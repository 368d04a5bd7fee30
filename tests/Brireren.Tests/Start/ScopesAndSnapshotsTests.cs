/*
 * Integration tests that run the application's start through Program.StartAsync and then work
 * through the shared default service locator. Per-scope managers are resolved by the scope name
 * given to a tab or a registration. StartWithTabAsync is the common entry: it maps a snapshot
 * manager type, runs the start, and adds and activates a tab whose scope the start then serves.
 * Two nested classes play the parts an application supplies: a snapshot provider that captures a
 * project's csv files, and a project scope service that reads the scope name from a file in the
 * project folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Brireren.Services;
using Brireren.Snapshots;
using Brireren.Tests.Shell;
using Brireren.ViewModels;
using Catel.IoC;
using Catel.Services;
using Orc.FileSystem;
using Orc.FilterBuilder;
using Orc.ProjectManagement;
using Orc.Snapshots;
using Orc.Snapshots.ViewModels;
using Orc.WorkspaceManagement;
using Xunit;

namespace Brireren.Tests.Start
{
    /// <summary>
    /// Scopes as the start creates them: a tab opened after the start gets its scope, for filter schemes, workspaces and
    /// snapshots; a selected tab makes its scope the current one, and a refreshed project reports its new scope; snapshots are
    /// listed and restored as the snapshots ribbon's drop-down does.
    /// </summary>
    public class ScopesAndSnapshotsTests
    {
        /// <summary>
        /// A project snapshot provider as an application supplies one: the project's csv files.
        /// </summary>
        public class CsvFilesSnapshotProvider : ProjectAwareSnapshotProviderBase
        {
            public CsvFilesSnapshotProvider(IProjectManager projectManager, ISnapshotManager snapshotManager, IServiceLocator serviceLocator,
                IIOSynchronizationService ioSynchronizationService, IFileService fileService)
                : base(projectManager, snapshotManager, serviceLocator, ioSynchronizationService, fileService)
            {
            }

            /// <summary>
            /// Only csv files directly in the project folder are captured, because
            /// Directory.GetFiles searches the top directory only; files in subfolders are left
            /// out.
            /// </summary>
            protected override List<string> GetProjectFileNames(IProject project) => Directory.GetFiles(project.Location, "*.csv").ToList();
        }

        /// <summary>
        /// A project scope as an application supplies one: the name written in the project's scope.txt.
        /// </summary>
        public class ScopeFileProjectScopeService : ProjectScopeService
        {
            public ScopeFileProjectScopeService(IProjectManager projectManager)
                : base(projectManager)
            {
            }

            /// <summary>
            /// A null project, as when none is loaded, has a null scope; otherwise scope.txt must
            /// exist, or File.ReadAllText throws.
            /// </summary>
            public override object GetScope(IProject project) => project is null ? null : File.ReadAllText(Path.Combine(project.Location, "scope.txt"));
        }

        /// <summary>
        /// Catel's process-wide default locator, shared with the start and with every other test.
        /// </summary>
        private static IServiceLocator ServiceLocator => Catel.IoC.ServiceLocator.Default;

        /// <summary>
        /// Resolved on each access rather than cached, so it always returns the IProjectManager
        /// registered at that moment.
        /// </summary>
        private static IProjectManager ProjectManager => ServiceLocator.ResolveType<IProjectManager>();

        /// <summary>
        /// Starts the program, as a new run (its own snapshot manager), and opens a tab in the scope. Each test takes a scope
        /// of its own: the service locator, and so what is registered under a scope, outlives a test.
        /// </summary>
        private static async Task StartWithTabAsync(string scope)
        {
            ServiceLocator.RegisterType<ISnapshotManager, SnapshotManager>();
            var ui = await Program.StartAsync();
            var tab = new TabItem(null) { Title = "Orders", Scope = scope };
            // Add raises TabAdded and Activate raises SelectedTabChanged on the Ui fake, in that
            // order.
            ui.Add(tab);
            ui.Activate(tab);
        }

        [Fact]
        public async Task ATabOpenedAfterTheStartGetsTheProjectsFilterSchemesAndLastWorkspaceInItsScope()
        {
            await StartWithTabAsync("Sales");
            var folder = Program.NewProjectFolder();

            // The filter scheme and the workspace below are created while this project is loaded,
            // so they are stored with it.
            await ProjectManager.LoadAsync(folder);
            var filterSchemeManager = ServiceLocator.ResolveType<IFilterSchemeManager>("Sales");
            filterSchemeManager.FilterSchemes.Schemes.Add(new FilterScheme(typeof(object), "Open orders"));
            // Saves the scheme list before the project closes.
            await filterSchemeManager.UpdateFiltersAsync();
            var workspaceManager = ServiceLocator.ResolveType<IWorkspaceManager>("Sales");
            await workspaceManager.AddAsync(new Workspace { Title = "Review" }, true);
            // Stores the current workspace state and saves the list, so the reload can bring
            // Review back as the current workspace.
            await workspaceManager.StoreAndSaveAsync();
            await ProjectManager.CloseAsync();

            // After this reload the assertions resolve the Sales managers anew and read whatever
            // state they hold.
            await ProjectManager.LoadAsync(folder);

            Assert.Equal(new[] { "Open orders" }, ServiceLocator.ResolveType<IFilterSchemeManager>("Sales").FilterSchemes.Schemes.Select(x => x.Title));
            Assert.Equal("Review", ServiceLocator.ResolveType<IWorkspaceManager>("Sales").Workspace.Title);
        }

        [Fact]
        public async Task RestoringASnapshotFromTheTabsListBringsBackTheProjectFilesAndClearsTheAutomaticSnapshots()
        {
            await StartWithTabAsync("Stock");
            // Created by the start's first stage, which needs WPF.
            ServiceLocator.RegisterTypeAndInstantiate<ClearAutomaticSnapshotsOnManualSnapshotRestoreWatcher>();
            // The dialog that CreateSnapshot opens is answered by titling the snapshot "Before
            // import" and saving it.
            ServiceLocator.RegisterInstance<IUIVisualizerService>(new FakeUIVisualizerService { FillIn = x => ((SnapshotViewModel)x).SnapshotTitle = "Before import" });
            var folder = Program.NewProjectFolder();
            var orders = Path.Combine(folder, "orders.csv");
            File.WriteAllText(orders, "id\n1\n");
            await ProjectManager.LoadAsync(folder);
            // The created provider is not stored; the test relies on constructing it alone.
            TypeFactory.Default.CreateInstance<CsvFilesSnapshotProvider>();
            var ribbon = TypeFactory.Default.CreateInstance<SnapshotsRibbonViewModel>();
            await ribbon.InitializeViewModelAsync();

            // A manual snapshot taken while orders.csv still has one row.
            await ribbon.CreateSnapshot.ExecuteAsync(null);
            File.WriteAllText(orders, "id\n1\n2\n");
            // An automatic snapshot taken after the file changed; the restore below is expected to
            // remove it.
            await ServiceLocator.ResolveType<ISnapshotManager>().CreateAutomaticSnapshotAndSaveAsync("Import");
            var list = TypeFactory.Default.CreateInstance<SnapshotsViewModel>();
            // The list shows the snapshots of the Stock scope, the scope of the tab opened at the
            // start.
            list.Scope = "Stock";
            await list.InitializeViewModelAsync();
            // One manual and one automatic snapshot.
            Assert.Equal(2, list.Snapshots.Count);

            await list.RestoreSnapshot.ExecuteAsync(list.Snapshots.Single(x => x.Title == "Before import"));

            // The file holds its one-row content again.
            Assert.Equal("id\n1\n", File.ReadAllText(orders));
            Assert.Equal(new[] { "Before import" }, list.Snapshots.Select(x => x.Title));
            Assert.Equal("Before import", ribbon.LastRestoredSnapshotTitle);
        }

        [Fact]
        public async Task ATabGetsBackTheFilterItHadWhenItIsSelectedAgain()
        {
            // After the start, ManageScopesPerTab is turned on, so each tab is expected to keep
            // its own filter within the shared Shop scope.
            var ui = await Program.StartAsync();
            ((ScopeManager)ServiceLocator.ResolveType<IScopeManager>()).ManageScopesPerTab = true;
            var orders = new TabItem(null) { Title = "Orders", Scope = "Shop" };
            var returns = new TabItem(null) { Title = "Returns", Scope = "Shop" };
            ui.Add(orders);
            ui.Add(returns);
            ui.Activate(orders);
            var open = new FilterScheme(typeof(object), "Open");
            var closed = new FilterScheme(typeof(object), "Closed");
            ServiceLocator.ResolveType<IFilterSchemeManager>("Shop").FilterSchemes.Schemes.Add(open);
            ServiceLocator.ResolveType<IFilterSchemeManager>("Shop").FilterSchemes.Schemes.Add(closed);
            var filterService = ServiceLocator.ResolveType<IFilterService>("Shop");
            // Chosen while Orders is the active tab.
            filterService.SelectedFilter = open;

            ui.Activate(returns);
            // Changed while Returns is active; activating Orders must bring back Open on the same
            // filter service.
            filterService.SelectedFilter = closed;
            ui.Activate(orders);

            Assert.Same(open, filterService.SelectedFilter);
        }

        [Fact]
        public async Task SelectingATabOfAnotherScopeMakesThatScopeTheOneTheProjectCloseReleases()
        {
            var ui = await Program.StartAsync();
            var orders = new TabItem(null) { Title = "Orders", Scope = "Till" };
            ui.Add(orders);
            ui.Add(new TabItem(null) { Title = "Stock", Scope = "Depot" });
            ui.Activate(orders);
            await ProjectManager.LoadAsync(Program.NewProjectFolder());
            var releasedScopes = new List<string>();
            // Records the scope of every scope disposed from here on.
            ServiceLocator.ResolveType<IScopeManager>().ScopeDisposed += (sender, e) => releasedScopes.Add(e.ScopeContext.Scope);

            // Only Till, the scope of the tab that was active when the project loaded, is expected
            // to be released; the Depot tab was added but never activated.
            await ProjectManager.CloseAsync();

            Assert.Equal(new[] { "Till" }, releasedScopes);
        }

        [Fact]
        public async Task ARefreshedProjectWithAnotherScopeRaisesScopeChanged()
        {
            await Program.StartAsync();
            var folder = Program.NewProjectFolder();
            File.WriteAllText(Path.Combine(folder, "scope.txt"), "Sales");
            // Created before the load, so Sales is the scope it starts from.
            var projectScopeService = new ScopeFileProjectScopeService(ProjectManager);
            await ProjectManager.LoadAsync(folder);
            var newScopes = new List<object>();
            projectScopeService.ScopeChanged += (sender, e) => newScopes.Add(e.NewScope);

            // Changing the file and refreshing should raise ScopeChanged exactly once, with Stock
            // as the new scope.
            File.WriteAllText(Path.Combine(folder, "scope.txt"), "Stock");
            await ProjectManager.RefreshAsync();

            Assert.Equal(new object[] { "Stock" }, newScopes);
        }
    }
}
