/*
 * Tests the product selection view model's scan from start to finish, and how a product's
 * validation result enables its update-all command. The constructor starts the deployment catalog
 * part, runs the file-system module constructor, and invokes the program's non-public
 * RegisterTypes on an object built without its constructor, so the view model's services are
 * registered. The class also serves as the IFixerService handed to the view model. It raises
 * ProductValidated itself to act as a product card's validation, ignores subscriptions to the
 * other three events, and throws from every method.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Brireren.Deployments;
using Brireren.Services;
using Catel.Data;
using Catel.IoC;
using Orc.FileSystem;
using ProductSuiteManager;
using ProductSuiteManager.CommandLine;
using ProductSuiteManager.Fixers;
using ProductSuiteManager.Managers;
using ProductSuiteManager.Services;
using ProductSuiteManager.ViewModels;
using Xunit;

namespace Brireren.Tests.ProductSuiteManager
{
    /// <summary>
    /// The product selection's scan state as its view reads it. Products themselves need WPF, so the scan finds none here.
    /// </summary>
    public class ScanStateTests : IFixerService
    {
        public ScanStateTests()
        {
            Parts.Initialize(typeof(DeploymentCatalog));
            RuntimeHelpers.RunModuleConstructor(typeof(IFileService).Module.ModuleHandle);

            var initialization = RuntimeHelpers.GetUninitializedObject(typeof(ApplicationInitializationService));
            typeof(ApplicationInitializationService).GetMethod("RegisterTypes", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(initialization, new object[] { ServiceLocator.Default });
        }

        /// <summary>
        /// The test raises this itself; it reaches the view model only through the handler the view
        /// model subscribes.
        /// </summary>
        public event EventHandler<ProductValidatedEventArgs> ProductValidated;

        [Fact]
        public async Task TheScanShowsItsStatusAndAProductThatNeedsAFixEnablesUpdateAll()
        {
            var serviceLocator = ServiceLocator.Default;
            var viewModel = new SelectProductsViewModel(serviceLocator.ResolveType<IAppDetectorService>(), serviceLocator.ResolveType<IActionManager>(),
                serviceLocator.ResolveType<IDownloadService>(), serviceLocator.ResolveType<IFileService>(), new ProductSuiteManagerCommandLineContext(),
                serviceLocator.ResolveType<IActionSerializationService>(), serviceLocator.ResolveType<IConfigurationReaderService>(), this,
                serviceLocator.ResolveType<global::ProductSuiteManager.Services.IDeploymentCatalogService>());
            var seen = new List<string>();
            viewModel.PropertyChanged += (sender, e) =>
            {
                // Each IsBusy and Status change is recorded in order, with the value read right
                // after the change.
                if (e.PropertyName is nameof(viewModel.IsBusy) or nameof(viewModel.Status))
                {
                    seen.Add($"{e.PropertyName}: {typeof(SelectProductsViewModel).GetProperty(e.PropertyName).GetValue(viewModel)}");
                }
            };

            await viewModel.InitializeViewModelAsync();

            // The scan sets busy, reports two status steps and then clears busy. No products are
            // found, so update all cannot run.
            Assert.Equal(new[] { "IsBusy: True", "Status: Finding installed applications...", "Status: Downloading and parsing latest release info...", "IsBusy: False" }, seen);
            Assert.False(viewModel.UpdateAll.CanExecute(null));

            // A product card's validation finds something to fix after the scan: the button asks again and is enabled.
            var asked = false;
            // The handler re-reads CanExecute when the command signals a change, so asked becomes
            // true only if the command both raised the change and then allowed execution.
            viewModel.UpdateAll.CanExecuteChanged += (sender, e) => asked = viewModel.UpdateAll.CanExecute(null);
            var validationContext = new ValidationContext();
            // A single warning result is expected to count as something to fix.
            validationContext.Add(BusinessRuleValidationResult.CreateWarning("Update system is out of date"));
            // The product is null; the test expects the validation context alone to enable update
            // all.
            ProductValidated?.Invoke(this, new ProductValidatedEventArgs(null, validationContext));

            Assert.True(asked);
        }

        event EventHandler<ProductEventArgs> IFixerService.ProductValidating { add { } remove { } }

        event EventHandler<ProductEventArgs> IFixerService.ProductFixed { add { } remove { } }

        event EventHandler<ProductEventArgs> IFixerService.ProductFixing { add { } remove { } }

        IEnumerable<IFixer> IFixerService.GetAvailableFixers() => throw new NotSupportedException();

        Task<Catel.Data.IValidationContext> IFixerService.ValidateAsync(Product product) => throw new NotSupportedException();

        Task IFixerService.FixAsync(Product product) => throw new NotSupportedException();
    }
}
