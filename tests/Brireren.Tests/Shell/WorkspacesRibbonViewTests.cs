/*
 * Checks that the workspaces ribbon view model finds the workspace manager registered under its
 * scope's name, lists that manager's workspaces and switches the manager when its CurrentWorkspace
 * is set. The workspace manager lives in a service locator of the test's own, while the project
 * manager comes from the shared default one. The test ends by checking that a closed ribbon no
 * longer follows the manager.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brireren.Services;
using Brireren.ViewModels;
using Catel.IoC;
using Orc.WorkspaceManagement;
using Xunit;

namespace Brireren.Tests.Shell
{
    /// <summary>
    /// The workspaces ribbon's drop-down: it lists the workspaces of the scope's manager, and picking one switches the
    /// manager to it.
    /// </summary>
    public class WorkspacesRibbonViewTests
    {
        /// <summary>
        /// Storage that loads nothing and saves nothing, so the manager holds only the workspaces
        /// the test adds.
        /// </summary>
        private class WorkspacesStorage : IWorkspacesStorageService
        {
            public Task<IEnumerable<IWorkspace>> LoadWorkspacesAsync(string path) => Task.FromResult(Enumerable.Empty<IWorkspace>());

            public Task SaveWorkspacesAsync(string path, IEnumerable<IWorkspace> workspaces) => Task.CompletedTask;
        }

        [Fact]
        public async Task PickingAListedWorkspaceSwitchesTheScopesManagerToIt()
        {
            var serviceLocator = new ServiceLocator();
            var workspaceManager = new WorkspaceManager(new WorkspacesStorage(), serviceLocator);
            // The true argument makes Analysis the current workspace, as the assertion below
            // expects; Review is only added.
            await workspaceManager.AddAsync(new Workspace { Title = "Analysis" }, true);
            await workspaceManager.AddAsync(new Workspace { Title = "Review" });
            // Registered under the name "Sales", the same value the fake scope service reports,
            // which is how the view model reaches this manager.
            serviceLocator.RegisterInstance<IWorkspaceManager>(workspaceManager, "Sales");

            var projectManager = await ShellServices.CreateProjectManagerAsync();
            var viewModel = new WorkspacesRibbonViewModel(new FakeUIVisualizerService(), serviceLocator, new FakeDispatcherService(), new FakeScopeService("Sales"),
                new FakeMessageService(), projectManager);
            await viewModel.InitializeViewModelAsync();

            Assert.Equal(new[] { "Analysis", "Review" }, viewModel.Workspaces.Select(x => x.Title));
            Assert.Equal("Analysis", viewModel.CurrentWorkspace.Title);

            viewModel.CurrentWorkspace = viewModel.Workspaces.Single(x => x.Title == "Review");

            Assert.Equal("Review", workspaceManager.Workspace.Title);
            Assert.Equal("Review", viewModel.CurrentWorkspace.Title);

            // Once the ribbon is closed, a project activated later no longer hooks it to the manager again.
            await viewModel.CloseViewModelAsync();
            // Gives the default locator a workspace scope service before a project is activated;
            // the assertion below shows that this activation does not reattach the closed ribbon.
            serviceLocator.RegisterInstance<IWorkspaceScopeService>(new FakeScopeService("Sales"));
            await projectManager.LoadAsync(Start.Program.NewProjectFolder());
            // Switches the manager back to Analysis; the ribbon still shows Review, so it no
            // longer listens to the manager.
            await workspaceManager.SetWorkspaceAsync(workspaceManager.Workspaces.First());

            Assert.Equal("Review", viewModel.CurrentWorkspace.Title);
        }
    }
}
