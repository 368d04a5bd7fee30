/*
 * Checks that closing the program still asks to save a changed project when the setting to
 * remember the last project is off. The test class itself serves as the save-changes service,
 * recording each project it is asked about. It is also a last-loaded-project service whose members
 * do nothing. A small subclass of the close watcher exposes its protected preparation step.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Brireren.Services;
using Catel.Configuration;
using Catel.Services;
using Orc.ProjectManagement;
using Xunit;

namespace Brireren.Tests.Apps
{
    public class CloseApplicationTests : AppsTest, ISaveProjectChangesService, ILastLoadedProjectService
    {
        /// <summary>
        /// Filled by EnsureChangesSavedAsync in call order. The test compares it with exactly one
        /// entry, so a second check or another project fails it.
        /// </summary>
        private readonly List<ProjectBase> _checked = new List<ProjectBase>();

        [Fact]
        public async Task WithoutRememberingTheLastProjectClosingStillAsksToSaveChanges()
        {
            var project = await LoadProjectAsync("Demo");
            project.MarkAsDirty();
            Resolve<IConfigurationService>().SetPluginAwareValue("General.RememberLastProjectLocation", false);
            var watcher = new Watcher(Resolve<IProjectManager>(), new Brireren.Tests.Start.Ui(), Resolve<IConfigurationService>(), this, this);

            Assert.True(await watcher.PrepareAsync());

            Assert.Equal(new ProjectBase[] { project }, _checked);
        }

        Task<bool> ISaveProjectChangesService.EnsureChangesSavedAsync(ProjectBase project, SaveChangesReason reason)
        {
            _checked.Add(project);
            // True lets the close go ahead, which PrepareAsync must then report.
            return Task.FromResult(true);
        }

        Task ILastLoadedProjectService.LoadAsync() => Task.CompletedTask;
        Task ILastLoadedProjectService.SaveAsync() => Task.CompletedTask;
        Task ILastLoadedProjectService.ClearAsync() => Task.CompletedTask;
        bool ILastLoadedProjectService.ClearWhenNoProjectIsLoaded { get; set; }

        private class Watcher : ProjectManagementCloseApplicationWatcher
        {
            public Watcher(IProjectManager projectManager, IPleaseWaitService pleaseWaitService, IConfigurationService configurationService,
                ILastLoadedProjectService lastLoadedProjectService, ISaveProjectChangesService saveProjectChangesService)
                : base(projectManager, pleaseWaitService, configurationService, lastLoadedProjectService, saveProjectChangesService)
            {
            }

            /// <summary>
            /// Calls the protected PrepareClosingAsync directly, without a real close.
            /// </summary>
            public Task<bool> PrepareAsync() => PrepareClosingAsync();
        }
    }
}
