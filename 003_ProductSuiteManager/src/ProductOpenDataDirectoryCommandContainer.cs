/*
 * Opens a product channel's application-data folder in Windows Explorer. The command is always
 * enabled, and every guard lives in ExecuteAsync. It returns without doing anything when there is
 * no channel or no data directory, or when the directory does not exist. Otherwise it starts
 * explorer.exe with the directory path as its argument.
 */
using System.Threading.Tasks;
using Catel;
using Catel.Logging;
using Catel.MVVM;
using Catel.Services;
using Orc.FileSystem;

namespace ProductSuiteManager
{
    public class ProductOpenDataDirectoryCommandContainer : CommandContainerBase<ReleaseChannel>
     {
        #region Fields
         private static readonly ILog Log = LogManager.GetLogger(typeof(ProductOpenDataDirectoryCommandContainer));

        private readonly IProcessService _processService;
        private readonly IDirectoryService _directoryService;
        #endregion

        #region Constructors
         public ProductOpenDataDirectoryCommandContainer(ICommandManager commandManager, IProcessService processService, IDirectoryService directoryService)
            : base("Product.OpenDataDirectory", commandManager)
        {
            Argument.IsNotNull(() => processService);
            Argument.IsNotNull(() => directoryService);

            _processService = processService;
            _directoryService = directoryService;
        }

        protected override bool CanExecute(ReleaseChannel parameter)
        {
            return true;
        }

        protected override async Task ExecuteAsync(ReleaseChannel parameter)
        {
            if (parameter is null)
            {
                return;
            }

            var directory = parameter.AppDataDirectory;
            // Whitespace-only paths count as missing. The existence check goes through
            // IDirectoryService, so a folder that has been removed since the channel was read
            // leaves the command doing nothing.
            if (string.IsNullOrWhiteSpace(directory) || !_directoryService.Exists(directory))
            {
                return;
            }

            Log.Info($"Starting '{directory}'");

            // Explorer receives the directory as its only argument, so it opens that folder.
            _processService.RunAsync(new ProcessContext
            {
                FileName = "explorer.exe",
                Arguments = directory
            });
        }
        #endregion
    }
}
