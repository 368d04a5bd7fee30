/*
 * Drives the export and import workspaces wizards against the Demo project's filter schemes and
 * Orders workspace. The constructor puts a fake message service and one fake scope service in
 * place. Restore registers the real message service and the filter and workspace managers again.
 * LoadFiltersAndWorkspacesAsync writes the files and registers managers loaded from them.
 * ShowPageAsync is called for each page before MoveForwardAsync, and the tests finish each wizard
 * with ResumeAsync followed by ExecuteAsync.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Brireren.Services;
using Brireren.Tests.Shell;
using Brireren.Wizards.ExportWorkspaces.Models;
using Brireren.Wizards.ExportWorkspaces.ViewModels;
using Brireren.Wizards.ImportWorkspaces.Models;
using Brireren.Wizards.ImportWorkspaces.ViewModels;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using Orc.FilterBuilder;
using Orc.Wizard;
using Orc.WorkspaceManagement;
using Xunit;

namespace Brireren.Tests.Apps
{
    /// <summary>
    /// The export and import workspaces wizards of the support view, page by page: each page's view model is built as
    /// the wizard service builds it, Next and Finish validate and save it, and the wizard then runs the zip service.
    /// </summary>
    public class WizardTests : AppsTest
    {
        /// <summary>
        /// The workspace content written before the export. The import test expects the file to
        /// hold exactly this again.
        /// </summary>
        private const string OrdersWorkspace = "<Workspace><Title>Orders</Title></Workspace>";

        /// <summary>
        /// Collects the messages the wizards show. Each test expects it to be empty after the
        /// wizard has run.
        /// </summary>
        private readonly FakeMessageService _messageService = new FakeMessageService();

        public WizardTests()
        {
            var serviceLocator = ServiceLocator.Default;
            serviceLocator.RegisterType<IZipWorkspacesService, ZipWorkspacesService>();
            serviceLocator.RegisterInstance<IMessageService>(_messageService);
            // One fake instance serves both scope interfaces, so filters and workspaces share the
            // Demo scope.
            var scopeService = new FakeScopeService("Demo");
            serviceLocator.RegisterInstance<IFilterScopeService>(scopeService);
            serviceLocator.RegisterInstance<IWorkspaceScopeService>(scopeService);
        }

        protected override void Restore()
        {
            ServiceLocator.Default.RegisterType<IMessageService, MessageService>();
            ServiceLocator.Default.RegisterType<IFilterSchemeManager, FilterSchemeManager>();
            ServiceLocator.Default.RegisterType<IWorkspaceManager, WorkspaceManager>();
        }

        /// <summary>
        /// Shows the current page as the wizard service does: the view model factory builds its view model with the
        /// page, which keeps it, and the view initializes it.
        /// </summary>
        private static async Task<TViewModel> ShowPageAsync<TViewModel>(IWizard wizard)
            where TViewModel : IViewModel
        {
            var page = wizard.CurrentPage;
            page.ViewModel = Resolve<IViewModelFactory>().CreateViewModel(typeof(TViewModel), page);
            await page.ViewModel.InitializeViewModelAsync();
            // The cast fails if the factory builds another type, so callers must name the view
            // model that belongs to the current page.
            return (TViewModel)page.ViewModel;
        }

        /// <summary>
        /// The project's filter schemes ("Open orders") and its Orders workspace, loaded by the managers the wizards find.
        /// </summary>
        private async Task<(string FiltersFile, string WorkspaceFile)> LoadFiltersAndWorkspacesAsync()
        {
            var project = await LoadProjectAsync("Demo");
            var locations = Resolve<IProjectSettingLocationService>();
            var filtersFile = locations.GetFilterSchemesFile(project);
            var schemes = new FilterSchemes();
            // The object target type is not used by the asserts; only the title Open orders is
            // checked after the export.
            schemes.Schemes.Add(new FilterScheme(typeof(object), "Open orders"));
            await Resolve<IFilterSerializationService>().SaveFiltersAsync(filtersFile, schemes);
            var workspaceFile = Write(Path.Combine(locations.GetWorkspacesDirectory(project), "Orders.xml"), OrdersWorkspace);

            var typeFactory = Resolve<ITypeFactory>();
            // The managers are loaded here and then registered as instances, so the wizards
            // resolve these loaded copies.
            var filterSchemeManager = typeFactory.CreateInstance<FilterSchemeManager>();
            await filterSchemeManager.LoadAsync(filtersFile);
            ServiceLocator.Default.RegisterInstance<IFilterSchemeManager>(filterSchemeManager);
            var workspaceManager = typeFactory.CreateInstance<WorkspaceManager>();
            // The managers' workspace folder is the project's workspaces folder that holds
            // Orders.xml.
            await workspaceManager.SetWorkspaceSchemesDirectoryAsync(Path.GetDirectoryName(workspaceFile));
            ServiceLocator.Default.RegisterInstance<IWorkspaceManager>(workspaceManager);
            return (filtersFile, workspaceFile);
        }

        [Fact]
        public async Task ExportWizardStaysOnAPageWithErrorsAndExportsWhatThePagesHold()
        {
            await LoadFiltersAndWorkspacesAsync();
            var wizard = Resolve<ITypeFactory>().CreateInstance<ExportWorkspacesWizard>();
            await wizard.InitializeAsync();

            await ShowPageAsync<SelectFiltersToExportWizardPageViewModel>(wizard);
            await wizard.MoveForwardAsync();

            var workspaces = await ShowPageAsync<SelectWorkspacesToExportWizardPageViewModel>(wizard);
            // With nothing selected, Next keeps the wizard on this page, as the type check shows.
            // Selecting everything again lets it move on.
            workspaces.AllSelected = false;
            await wizard.MoveForwardAsync();
            Assert.IsType<SelectWorkspacesToExportWizardPage>(wizard.CurrentPage);
            workspaces.AllSelected = true;
            await wizard.MoveForwardAsync();

            var file = await ShowPageAsync<SelectFileToExportWizardPageViewModel>(wizard);
            // A name of only whitespace is refused in the same way, and the page stays.
            file.PackageFileName = " ";
            await wizard.MoveForwardAsync();
            Assert.IsType<SelectFileToExportWizardPage>(wizard.CurrentPage);
            var package = Path.Combine(Root, "export.zip");
            file.PackageFileName = package;
            await wizard.MoveForwardAsync();

            // The summary page's last entry is the package file name.
            var summaries = ((SummaryWizardPage)wizard.CurrentPage).GetSummaries().ToList();
            Assert.Equal(package, summaries.Last().Summary);
            await wizard.ResumeAsync();
            await wizard.ExecuteAsync();

            Assert.Empty(_messageService.Messages);
            // The package metadata is read back to check that both the filter scheme and the
            // workspace went into it.
            var info = await Resolve<IZipWorkspacesService>().ImportMetadataAsync(package);
            Assert.Contains(info.Filters, x => x.Title == "Open orders");
            Assert.Contains(info.Workspaces, x => x.Title == "Orders");
        }

        [Fact]
        public async Task ImportWizardImportsThePackageWithTheOverwriteChoiceOfItsFiltersPage()
        {
            // Only the workspace path is needed here. Its changed content, written below, must be
            // replaced by the import.
            var (_, workspaceFile) = await LoadFiltersAndWorkspacesAsync();
            await ExportAllAsync();
            File.WriteAllText(workspaceFile, "<Workspace><Title>Orders</Title><Changed /></Workspace>");

            var wizard = Resolve<ITypeFactory>().CreateInstance<ImportWorkspacesWizard>();
            await wizard.InitializeAsync();

            // The file page proposes the newest package beside the project folder and reads what it holds.
            await ShowPageAsync<SelectFileToImportWizardPageViewModel>(wizard);
            var filePage = (SelectFileToImportWizardPage)wizard.CurrentPage;
            // The file page fills AvailableWorkspaces without being awaited, so the test polls
            // until Orders appears before moving on.
            await WaitForAsync(() => filePage.AvailableWorkspaces.Any(x => x.Title == "Orders"));
            await wizard.MoveForwardAsync();

            var filters = await ShowPageAsync<SelectFiltersToImportWizardPageViewModel>(wizard);
            // The choice is made on the filters page, but the final assert shows that it also
            // decides whether the workspace file is overwritten.
            filters.OverwriteExistingFiles = true;
            await wizard.MoveForwardAsync();

            var workspaces = await ShowPageAsync<SelectWorkspacesToImportWizardPageViewModel>(wizard);
            workspaces.AllSelected = false;
            await wizard.MoveForwardAsync();
            Assert.IsType<SelectWorkspacesToImportWizardPage>(wizard.CurrentPage);
            workspaces.AllSelected = true;
            await wizard.MoveForwardAsync();

            Assert.IsType<SummaryWizardPage>(wizard.CurrentPage);
            await wizard.ResumeAsync();
            await wizard.ExecuteAsync();

            Assert.Empty(_messageService.Messages);
            // Overwritten, as chosen on the filters page.
            Assert.Equal(OrdersWorkspace, File.ReadAllText(workspaceFile));
        }

        /// <summary>
        /// Exports every filter and workspace to a package that the import wizard looks for beside the project folder.
        /// </summary>
        private async Task ExportAllAsync()
        {
            var wizard = Resolve<ITypeFactory>().CreateInstance<ExportWorkspacesWizard>();
            await wizard.InitializeAsync();
            await ShowPageAsync<SelectFiltersToExportWizardPageViewModel>(wizard);
            await wizard.MoveForwardAsync();
            await ShowPageAsync<SelectWorkspacesToExportWizardPageViewModel>(wizard);
            await wizard.MoveForwardAsync();
            var file = await ShowPageAsync<SelectFileToExportWizardPageViewModel>(wizard);
            file.PackageFileName = Path.Combine(Root, "workspaces_20260101120000.zip");
            await wizard.MoveForwardAsync();
            await wizard.ResumeAsync();
            await wizard.ExecuteAsync();
        }

        private static async Task WaitForAsync(System.Func<bool> condition)
        {
            // Polls up to 100 times with 20 ms between tries, about two seconds. It then checks
            // once more, so a timeout fails the assert.
            for (var i = 0; i < 100 && !condition(); i++)
            {
                await Task.Delay(20);
            }

            Assert.True(condition());
        }
    }
}
