/*
 * Tests the view models of the filter, workspaces, snapshots and custom window size panels without
 * a window. Each panel gets its own ServiceLocator, holding managers registered under a scope
 * name, and a FakeScopeService naming the current scope, so the panel must look its managers up by
 * that scope. Fakes stand in for dialogs, dispatching and messages, while WorkspacesStorage and
 * SnapshotStorage record saves instead of writing anything. The helpers at the end build a filter
 * scope, and a workspaces panel whose workspaces are already added.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brireren.ViewModels;
using Catel.Data;
using Catel.IoC;
using Catel.Services;
using Orc.FilterBuilder;
using Orc.ProjectManagement;
using Orc.Snapshots;
using Orc.Snapshots.ViewModels;
using Orc.WorkspaceManagement;
using Orc.WorkspaceManagement.ViewModels;
using Xunit;

namespace Brireren.Tests.Shell
{
    /// <summary>
    /// The plain logic of part 006's ribbon panels, each given its services the way the program resolves them: by scope
    /// from a service locator. The print center is not here: its PrintContext holds PrintResource, whose alignment
    /// values are WPF types, so it cannot be built without WPF.
    /// </summary>
    public class RibbonPanelTests
    {
        /// <summary>
        /// GoldCustomer derives from Customer so that the filter tests can check which scheme
        /// target types a Customer list accepts.
        /// </summary>
        public class Customer
        {
        }

        public class GoldCustomer : Customer
        {
        }

        private class WorkspacesStorage : IWorkspacesStorageService
        {
            /// <summary>
            /// Each save is recorded as the workspace titles joined by commas, in the order given.
            /// </summary>
            public List<string> Saves { get; } = new List<string>();

            public Task<IEnumerable<IWorkspace>> LoadWorkspacesAsync(string path) => Task.FromResult(Enumerable.Empty<IWorkspace>());

            public Task SaveWorkspacesAsync(string path, IEnumerable<IWorkspace> workspaces)
            {
                Saves.Add(string.Join(", ", workspaces.Select(x => x.Title)));
                return Task.CompletedTask;
            }
        }

        private class SnapshotStorage : ISnapshotStorageService
        {
            public int Saves { get; private set; }

            /// <summary>
            /// Loading always returns one snapshot titled Before import.
            /// </summary>
            public Task<IEnumerable<ISnapshot>> LoadSnapshotsAsync() => Task.FromResult<IEnumerable<ISnapshot>>(new[] { new Snapshot { Title = "Before import" } });

            public Task SaveSnapshotsAsync(IEnumerable<ISnapshot> snapshots)
            {
                Saves++;
                return Task.CompletedTask;
            }
        }

        [Fact]
        public async Task FilterPanelListsTheSchemesOfTheCurrentScopeAfterDefault()
        {
            var serviceLocator = new ServiceLocator();
            // Sales holds schemes for Customer and string, and Stock holds schemes for
            // GoldCustomer and object; the panel's collection is a list of Customer.
            AddFilterScope(serviceLocator, "Sales", new FilterScheme(typeof(Customer), "Gold"), new FilterScheme(typeof(string), "Names"));
            AddFilterScope(serviceLocator, "Stock", new FilterScheme(typeof(GoldCustomer), "Recent"), new FilterScheme(typeof(object), "Any"))
                .SelectedFilter = new FilterScheme(typeof(GoldCustomer), "Recent");
            var scopes = new FakeScopeService("Sales");
            var viewModel = new FilterRibbonViewModel(new FakeUIVisualizerService(), await ShellServices.CreateProjectManagerAsync(),
                ServiceLocator.Default.ResolveType<IProjectStateService>(), serviceLocator, scopes, new FakeDispatcherService());
            viewModel.RawCollection = new List<Customer>();
            await viewModel.InitializeViewModelAsync();

            // In Sales, only the Customer scheme is listed after Default, and the string scheme is
            // left out.
            Assert.Equal(new[] { "Default", "Gold" }, viewModel.AvailableSchemes.Select(x => x.Title));
            Assert.Equal("Default", viewModel.SelectedFilterScheme.Title);

            // After the switch to Stock, the GoldCustomer scheme is listed and the object scheme
            // is not. The selection is the listed Recent object itself, even though the Stock
            // filter service was given a separate FilterScheme instance.
            scopes.Change("Stock");

            Assert.Equal(new[] { "Default", "Recent" }, viewModel.AvailableSchemes.Select(x => x.Title));
            Assert.Same(viewModel.AvailableSchemes[1], viewModel.SelectedFilterScheme);
        }

        [Fact]
        public async Task WorkspacesPanelOverwritesAnExistingTitleThroughATemporaryTitle()
        {
            var storage = new WorkspacesStorage();
            // The dialog fills in analysis, which differs from the existing Analysis only in case.
            var uiVisualizerService = new FakeUIVisualizerService { FillIn = x => ((WorkspaceViewModel)x).WorkspaceTitle = "analysis" };
            var (viewModel, workspaceManager, messageService) = await CreateWorkspacesPanelAsync(storage, uiVisualizerService, "Analysis");
            var existing = workspaceManager.Workspaces.Single();

            await viewModel.CreateWorkspace.ExecuteAsync(null);

            Assert.Single(messageService.Messages);
            // The panel shows one message, then saves the old workspace next to one with a
            // temporary title, and finally saves only the new analysis workspace.
            Assert.Equal(new[] { "Analysis, _1T2e3m4p5o6r7a8ry_analysis", "analysis" }, storage.Saves);
            Assert.NotSame(existing, viewModel.CurrentWorkspace);
            // The new workspace is a different object that has taken the old one's place, in the
            // Sales scope.
            Assert.Same(viewModel.CurrentWorkspace, workspaceManager.Workspaces.Single());
            Assert.Equal("Sales", viewModel.CurrentWorkspace.Scope);
        }

        [Theory]
        [InlineData("Analysis", true, true)]
        [InlineData("default", true, false)]
        [InlineData("Locked", false, false)]
        public async Task WorkspacesPanelSavesOnlyEditableWorkspacesOtherThanDefault(string title, bool canEdit, bool canSave)
        {
            // The panel starts with no workspaces, so the one added below is the only one.
            var (viewModel, workspaceManager, _) = await CreateWorkspacesPanelAsync(new WorkspacesStorage(), new FakeUIVisualizerService());

            await workspaceManager.AddAsync(new Workspace { Title = title, CanEdit = canEdit }, true);

            // Saving is allowed only for an editable workspace: default is refused even though
            // editable, and Locked because it cannot be edited.
            Assert.Equal(canSave, viewModel.SaveWorkspace.CanExecute(null));
        }

        [Theory]
        [InlineData(MessageResult.Yes, 1)]
        [InlineData(MessageResult.No, 0)]
        public async Task SnapshotsPanelAsksBeforeOverwritingASnapshotOfTheSameTitle(MessageResult answer, int saves)
        {
            var storage = new SnapshotStorage();
            var snapshotManager = new SnapshotManager(storage);
            var serviceLocator = new ServiceLocator();
            serviceLocator.RegisterInstance<ISnapshotManager>(snapshotManager, "Sales");
            var messageService = new FakeMessageService { Answer = answer };
            // The dialog fills in before import, which clashes with the loaded Before import
            // except in case, so creating asks once.
            var uiVisualizerService = new FakeUIVisualizerService { FillIn = x => ((SnapshotViewModel)x).SnapshotTitle = "before import" };
            var viewModel = new SnapshotsRibbonViewModel(new FakeScopeService("Sales"), uiVisualizerService, serviceLocator, messageService,
                new FakeDispatcherService(), await ShellServices.CreateProjectManagerAsync("sales.project"));
            await viewModel.InitializeViewModelAsync();
            var existing = snapshotManager.Snapshots.Single();

            await viewModel.CreateSnapshot.ExecuteAsync(null);

            Assert.Single(messageService.Messages);
            Assert.Equal(saves, storage.Saves);
            // Yes saves once and the snapshot takes the new title; No saves nothing and keeps the
            // old title.
            Assert.Equal(answer == MessageResult.Yes ? "before import" : "Before import", snapshotManager.Snapshots.Single().Title);
        }

        [Theory]
        [InlineData(480, 4096, "")]
        [InlineData(8192, 360, "")]
        [InlineData(479, 4097, "Width Height")]
        [InlineData(8193, 359, "Width Height")]
        [InlineData(null, 720, "Width")]
        public async Task CustomWindowSizeTakesWidth480To8192AndHeight360To4096(int? width, int? height, string errors)
        {
            // Both ranges include their bounds: 480 and 8192 wide, 360 and 4096 high all pass, one
            // past each fails, and a missing width is an error of its own.
            var viewModel = new CustomWindowSizeViewModel { Width = width, Height = height };
            await viewModel.InitializeViewModelAsync();

            Assert.Equal(errors.Length == 0, await viewModel.SaveViewModelAsync());
            // Field errors are listed by property name, Width before Height, and saving fails
            // whenever there is one.
            Assert.Equal(errors, string.Join(" ", viewModel.ValidationContext.GetFieldErrors().Select(x => x.PropertyName)));
        }

        private static FilterService AddFilterScope(IServiceLocator serviceLocator, object scope, params FilterScheme[] schemes)
        {
            // The default type factory builds the scheme manager, so its own dependencies come
            // from the default locator, while the result is registered in the test's locator under
            // the scope.
            var filterSchemeManager = ServiceLocator.Default.ResolveType<ITypeFactory>().CreateInstance<FilterSchemeManager>();
            foreach (var scheme in schemes)
            {
                filterSchemeManager.FilterSchemes.Schemes.Add(scheme);
            }

            var filterService = new FilterService();
            serviceLocator.RegisterInstance<IFilterSchemeManager>(filterSchemeManager, scope);
            serviceLocator.RegisterInstance<IFilterService>(filterService, scope);
            // The filter service is returned so that a test can set the scope's selected filter.
            return filterService;
        }

        private static async Task<(WorkspacesRibbonViewModel, IWorkspaceManager, FakeMessageService)> CreateWorkspacesPanelAsync(WorkspacesStorage storage,
            FakeUIVisualizerService uiVisualizerService, params string[] titles)
        {
            var serviceLocator = new ServiceLocator();
            // Workspaces are added before the manager is registered and before the panel
            // initializes, so the panel finds them from the start.
            var workspaceManager = new WorkspaceManager(storage, serviceLocator);
            foreach (var title in titles)
            {
                await workspaceManager.AddAsync(new Workspace { Title = title });
            }

            serviceLocator.RegisterInstance<IWorkspaceManager>(workspaceManager, "Sales");
            var messageService = new FakeMessageService();
            var viewModel = new WorkspacesRibbonViewModel(uiVisualizerService, serviceLocator, new FakeDispatcherService(), new FakeScopeService("Sales"),
                messageService, await ShellServices.CreateProjectManagerAsync());
            await viewModel.InitializeViewModelAsync();
            return (viewModel, workspaceManager, messageService);
        }
    }
}
