/*
 * Builds the product lists shown for selection. It asks the app detector service for detectors,
 * turns each matching detector's application into a Product, then fetches every product's
 * deployment catalog in parallel and splits the results into installed and available collections.
 * Flags for issues and pending updates are derived from that same product list, and an action file
 * named on the command line is replayed into the action manager once. Initialization clears the
 * action manager and subscribes to fixer validation events, which CloseAsync unsubscribes. Refresh
 * clears a download cache and repeats the scan, and UpdateAll queues fix and update actions for
 * installed products.
 */
namespace ProductSuiteManager.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;

    using Brireren;
    using Brireren.Deployments;
    using Catel;
    using Catel.Configuration;
    using Catel.IoC;
    using Catel.Logging;
    using Catel.MVVM;
    using Catel.Services;
    using Catel.Threading;
    using Brireren.Services;
    using Managers;
    using ProductSuiteManager.CommandLine;
    using IDeploymentCatalogService = ProductSuiteManager.Services.IDeploymentCatalogService;
    using Services;
    using Catel.Data;
    using Orc.FileSystem;

    public class SelectProductsViewModel : ViewModelBase
    {
        #region Fields
        private readonly IAppDetectorService _appDetectorService;
        private readonly IActionManager _productActionManager;
        private readonly IDownloadService _downloadService;
        private readonly IFileService _fileService;
        private readonly ProductSuiteManagerCommandLineContext _commandLineContext;
        private readonly IActionSerializationService _productActionSerializationService;
        private readonly IConfigurationReaderService _configurationReaderService;
        private readonly IFixerService _fixerService;
        private readonly IDeploymentCatalogService _deploymentCatalogService;
        
        private static readonly ILog Log = LogManager.GetCurrentClassLogger();
        #endregion

        #region Constructors
        public SelectProductsViewModel(IAppDetectorService appDetectorService, IActionManager productActionManager, IDownloadService downloadService, IFileService fileService, ProductSuiteManagerCommandLineContext commandLineContext, IActionSerializationService productActionSerializationService, IConfigurationReaderService configurationReaderService, IFixerService fixerService, IDeploymentCatalogService deploymentCatalogService)
        {
            Argument.IsNotNull(() => appDetectorService);
            Argument.IsNotNull(() => productActionManager);
            Argument.IsNotNull(() => downloadService);
            Argument.IsNotNull(() => commandLineContext);
            Argument.IsNotNull(() => productActionSerializationService);
            Argument.IsNotNull(() => configurationReaderService);
            Argument.IsNotNull(() => fixerService);
            Argument.IsNotNull(() => deploymentCatalogService);

            _appDetectorService = appDetectorService;
            _productActionManager = productActionManager;
            _downloadService = downloadService;
            _fileService = fileService;
            _commandLineContext = commandLineContext;
            _productActionSerializationService = productActionSerializationService;
            _configurationReaderService = configurationReaderService;
            _fixerService = fixerService;
            _deploymentCatalogService = deploymentCatalogService;

            InstalledProducts = new ObservableCollection<Product>();
            AvailableProducts = new ObservableCollection<Product>();

            // Refresh runs asynchronously; UpdateAll is enabled only while OnUpdateAllCanExecute
            // returns true, which is the same test as HasAvailableActions.
            Refresh = new TaskCommand(OnRefreshExecuteAsync);
            UpdateAll = new Command(OnUpdateAllExecute, OnUpdateAllCanExecute);

            // IsBusy starts true so the view shows a busy state until the first UpdateAsync
            // finishes.
            IsBusy = true;
        }
        #endregion

        #region Properties
        public bool IsBusy { get; private set { field = value; RaisePropertyChanged(nameof(IsBusy)); } }
        public string Status { get; private set { field = value; RaisePropertyChanged(nameof(Status)); } }
        public bool HasProductsWithIssues { get; private set { field = value; RaisePropertyChanged(nameof(HasProductsWithIssues)); } }
        public bool HasAvailableUpdates { get; private set; }
        public bool HasAvailableUpdatesOnCurrentChannel { get; private set; }
        /// <summary>
        /// Computed on each read from the two stored flags rather than stored itself.
        /// </summary>
        public bool HasAvailableActions => HasProductsWithIssues || HasAvailableUpdatesOnCurrentChannel;
        public bool HasInstalledProducts { get; private set; }
        public ObservableCollection<Product> InstalledProducts { get; private set; }
        public bool HasAvailableProducts { get; private set; }
        public ObservableCollection<Product> AvailableProducts { get; private set; }
        public TaskCommand Refresh { get; private set; }

        private async Task OnRefreshExecuteAsync()
        {
            // Drops the download service's cache entries under the "releaseinfo" key before
            // rescanning; queued actions in the action manager are left as they are.
            await _downloadService.ClearCacheAsync("releaseinfo");

            await UpdateAsync();
        }

        public Command UpdateAll { get; private set; }

        private bool OnUpdateAllCanExecute()
        {
            if (HasProductsWithIssues)
            {
                return true;
            }

            if (HasAvailableUpdatesOnCurrentChannel)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only installed products are walked. Each one contributes its fix action when one exists,
        /// plus an update action for every channel reporting an update, not just one channel; for
        /// example a product with a fix and two updatable channels queues three actions.
        /// </summary>
        private void OnUpdateAllExecute()
        {
            foreach (var product in InstalledProducts)
            {
                var fixAction = product.GetFixProductAction();
                if (fixAction is not null)
                {
                    _productActionManager.AddAction(fixAction);
                }

                foreach (var channel in product.Channels)
                {
                    if (channel.IsUpdateAvailable)
                    {
                        var updateAction = channel.GetUpdateToLatestVersionAction();
                        if (updateAction is not null)
                        {
                            _productActionManager.AddAction(updateAction);
                        }
                    }
                }
            }
        }
        #endregion

        #region Methods
        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // Subscribed before the first scan; CloseAsync removes the same handler so the service
            // stops calling into a closed view model.
            _fixerService.ProductValidated += OnFixerServiceProductValidated;

            // Each opening starts with an empty action queue; Refresh skips this step, so actions
            // queued earlier survive a rescan.
            _productActionManager.Clear();

            await UpdateAsync();
        }

        protected override async Task CloseAsync()
        {
            _fixerService.ProductValidated -= OnFixerServiceProductValidated;

            await base.CloseAsync();
        }

        private void OnFixerServiceProductValidated(object? sender, ProductValidatedEventArgs e)
        {
            // Only ever sets the flag to true; it returns to false only when UpdateAsync
            // recomputes it from the product list.
            if (e.ValidationContext.HasWarningsOrErrors())
            {
                HasProductsWithIssues = true;
            }
        }

        private async Task<List<Product>> FindProductsAsync()
        {
            var products = new List<Product>();

            Status = "Finding installed applications...";

            var detectors = _appDetectorService.GetAvailableAppDetectors();

            foreach (var detector in detectors)
            {
                // Detectors whose abbreviation is "PSM" in any letter case are skipped, as are
                // those whose Company is not exactly the string compared below, which is a
                // case-sensitive test.
                if (detector.Abbreviation.EqualsIgnoreCase("PSM"))
                {
                    continue;
                }

                if (detector.Company != "EltaRa")
                {
                    continue;
                }

                // A detector that throws is logged and left out, so one failing detection does not
                // stop the others.
                try
                {
                    var app = detector.FindApplication();

                    var product = app.ToProduct();

                    Log.Debug($"Found product '{product}'");

                    products.Add(product);
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "Failed to retrieve app state of '" + detector.Name + "'");
                }
            }

            Status = "Downloading and parsing latest release info...";

            var tasks = new List<Task>();

            // One task per product downloads its catalog and then initializes the product from it;
            // each task touches only its own product, so the fetches can run in parallel. A fetch
            // that throws is logged, so one failing download does not stop the others.
            foreach (var product in products)
            {
                tasks.Add(TaskHelper.Run(async () =>
                {
                    Log.Debug($"Downloading deployment catalog for '{product}'");

                    try
                    {
                        product.DeploymentCatalog = await _deploymentCatalogService.GetCatalogAsync(product);
                        product.InitializeFromCatalog();
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, $"Failed to retrieve deployment catalog for '{product}'");
                    }
                }));
            }

            await Task.WhenAll(tasks);

            Log.Info($"Found {products.Count} products");

            return products;
        }

        private async Task<List<Product>> UpdateAsync()
        {
            IsBusy = true;

            // Both lists are emptied first, so the view shows nothing while the scan runs.
            InstalledProducts.Clear();
            AvailableProducts.Clear();

            var products = await FindProductsAsync();

            // Each product lands in exactly one list; for example three products with two
            // installed give two installed entries and one available entry.
            foreach (var product in products)
            {
                if (product.IsInstalled)
                {
                    InstalledProducts.Add(product);
                }
                else
                {
                    AvailableProducts.Add(product);
                }
            }

            HasProductsWithIssues = (from x in products
                                     where x.ValidationContext.HasWarningsOrErrors()
                                     select x).Any();

            // Note: we currently consider any update as an update, also "moving" between channels
            HasAvailableUpdates = (from x in products
                                   where x.IsUpdateAvailable
                                   select x).Any();

            // Computed with the same IsUpdateAvailable test as the flag above.
            HasAvailableUpdatesOnCurrentChannel = (from x in products
                                                   where x.IsUpdateAvailable
                                                   select x).Any();

            HasInstalledProducts = InstalledProducts.Count > 0;
            HasAvailableProducts = AvailableProducts.Count > 0;

            // Actions are restored only after the scan, because the found products are passed to
            // DeserializeAsync along with the stream.
            var fileName = _commandLineContext.FileName;
            if (!string.IsNullOrWhiteSpace(fileName))
            {
                Log.Info($"Restoring product actions from '{fileName}'");
                // A missing file is logged and nothing is restored; loading still finishes
                // normally.
                if (!_fileService.Exists(fileName))
                {
                    Log.Error($"File '{fileName}' does not exists, cannot restore product actions");
                }
                else
                {
                    using (var stream = _fileService.OpenRead(fileName))
                    {
                        var restoredActions = await _productActionSerializationService.DeserializeAsync(stream, products);
                        foreach (var restoredAction in restoredActions)
                        {
                            _productActionManager.AddAction(restoredAction);
                        }
                    }
                }

                // Cleared whether or not the file existed, so a later Refresh does not restore and
                // queue the same actions a second time.
                _commandLineContext.FileName = null;
            }

            // Reached only when the scan and restore complete without throwing.
            IsBusy = false;
            RaisePropertyChanged(string.Empty);

            return products;
        }
        #endregion
    }
}
