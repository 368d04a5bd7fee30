// Stand-in for Catel's SelectDirectoryService (Catel.Services), written for this project; holds only the members the project calls.
// Shows the WPF folder picker on the dispatcher.
using System.Threading.Tasks;
using Microsoft.Win32;

namespace Catel.Services
{
    public class SelectDirectoryService : ISelectDirectoryService
    {
        private readonly IDispatcherService _dispatcherService;

        public SelectDirectoryService(IDispatcherService dispatcherService)
        {
            Argument.IsNotNull(nameof(dispatcherService), dispatcherService);

            _dispatcherService = dispatcherService;
        }

        public Task<DetermineDirectoryResult> DetermineDirectoryAsync(DetermineDirectoryContext context)
        {
            Argument.IsNotNull(nameof(context), context);

            return _dispatcherService.InvokeAsync(() => Determine(context));
        }

        private static DetermineDirectoryResult Determine(DetermineDirectoryContext context)
        {
            var dialog = new OpenFolderDialog
            {
                Title = context.Title ?? string.Empty,
                InitialDirectory = context.InitialDirectory ?? string.Empty
            };

            var result = dialog.ShowDialog() == true;
            return new DetermineDirectoryResult
            {
                Result = result,
                DirectoryName = result ? dialog.FolderName : null
            };
        }
    }
}
