/*
 * Opens a release channel's install folder in Windows Explorer. Like the data-folder command, it
 * is always enabled and does its checks in ExecuteAsync. It first refuses to act while any
 * keyboard modifier is held. It then requires a non-empty path that exists according to
 * IDirectoryService, and only then starts explorer.exe with that path.
 */
using System.Linq;
using System.Threading.Tasks;
using Catel;
using Catel.Logging;
using Catel.MVVM;
using Catel.Services;
using Catel.Windows.Input;
using Orc.FileSystem;

namespace ProductSuiteManager
{
    public class ProductOpenDirectoryCommandContainer : CommandContainerBase<ReleaseChannel>
     {
        #region Fields
         private static readonly ILog Log = LogManager.GetLogger(typeof(ProductOpenDirectoryCommandContainer));

        private readonly IProcessService _processService;
        private readonly IDirectoryService _directoryService;
        #endregion

        #region Constructors
         public ProductOpenDirectoryCommandContainer(ICommandManager commandManager, IProcessService processService, IDirectoryService directoryService)
            : base("Product.OpenDirectory", commandManager)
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
            // The modifier check runs before anything else. The command returns if the first
            // pressed modifier is anything but the default value, or if more than one modifier is
            // reported. For example, holding Ctrl while invoking it opens nothing.
            var currentlyPressedKeys = KeyboardHelper.GetCurrentlyPressedModifiers();
            var mostInfluentialKey = currentlyPressedKeys.FirstOrDefault();
            if (mostInfluentialKey != default || currentlyPressedKeys.Count > 1)
            {
                return;
            }

            // A null channel becomes a null path here and is rejected by the same check as an
            // empty or missing folder.
            var directory = parameter?.Directory;
            if (string.IsNullOrWhiteSpace(directory) || !_directoryService.Exists(directory))
            {
                return;
            }

            Log.Info($"Starting '{directory}'");

            _processService.RunAsync(new ProcessContext
            {
                FileName = "explorer.exe",
                Arguments = directory
            });
        }
        #endregion
    }
}
