/*
 * Starts an installed copy of a product. Of the product's channels, it keeps only those marked
 * installed. With none it does nothing; with exactly one it uses that channel; with several it
 * shows a release-channel selection dialog built for the product and uses the user's choice. The
 * chosen channel's Path is then launched as a process.
 */
using System.Linq;
using System.Threading.Tasks;
using Catel;
using Catel.Logging;
using Catel.MVVM;
using Catel.Services;
using ProductSuiteManager.ViewModels;

namespace ProductSuiteManager
{
    public class ProductRunCommandContainer : CommandContainerBase<Product>
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(ProductRunCommandContainer));

        private readonly IProcessService _processService;
        private readonly IUIVisualizerService _uiVisualizerService;
        private readonly IViewModelFactory _viewModelFactory;
        #endregion

        #region Constructors
        public ProductRunCommandContainer(ICommandManager commandManager, IProcessService processService,
            IUIVisualizerService uiVisualizerService, IViewModelFactory viewModelFactory)
            : base("Product.Run", commandManager)
        {
            Argument.IsNotNull(() => processService);
            Argument.IsNotNull(() => uiVisualizerService);
            Argument.IsNotNull(() => viewModelFactory);

            _processService = processService;
            _uiVisualizerService = uiVisualizerService;
            _viewModelFactory = viewModelFactory;
        }

        protected override bool CanExecute(Product parameter)
        {
            return true;
        }

        protected override async Task ExecuteAsync(Product parameter)
        {
            var installedChannels = parameter.Channels.Where(x => x.IsInstalled).ToList();
            if (installedChannels.Count == 0)
            {
                return;
            }

            ReleaseChannel? selectedChannel = null;

            if (installedChannels.Count == 1)
            {
                selectedChannel = installedChannels[0];
            }
            else
            {
                // The view model receives the product as its model. Its SelectedRelease is read
                // only after the dialog has been confirmed.
                var vm = _viewModelFactory.CreateViewModel<SelectReleaseChannelViewModel>(parameter);
                // A dialog result of false or null leaves selectedChannel null, and the check
                // below then ends the command without launching anything.
                if (await _uiVisualizerService.ShowDialogAsync(vm) ?? false)
                {
                    selectedChannel = vm.SelectedRelease;
                }
            }

            if (selectedChannel is null)
            {
                return;
            }

            Log.Info($"Starting '{selectedChannel}'");

            // The channel's Path is launched as the executable itself, with no arguments and no
            // working directory set.
            _processService.RunAsync(new ProcessContext
            {
                FileName = selectedChannel.Path
            });
        }
        #endregion
    }
}
