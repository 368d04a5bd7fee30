// Stand-in for Catel's SelectDirectoryService (Catel.Services), written for this project; holds only the members the project calls.
// Asks for a folder through the WPF folder dialog.
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Catel.IoC;
using Microsoft.Win32;

namespace Catel.Services
{
    public class SelectDirectoryService : ISelectDirectoryService
    {
        public virtual Task<DetermineDirectoryResult> DetermineDirectoryAsync(DetermineDirectoryContext context)
        {
            Argument.IsNotNull(() => context);

            var dialog = new OpenFolderDialog
            {
                Title = context.Title ?? string.Empty,
                InitialDirectory = context.InitialDirectory ?? string.Empty
            };

            var result = dialog.ShowDialog() == true;

            return Task.FromResult(new DetermineDirectoryResult
            {
                Result = result,
                DirectoryName = result ? dialog.FolderName : null
            });
        }

        [ModuleInitializer]
        internal static void Register()
        {
            ServiceLocator.Default.RegisterTypeIfNotYetRegistered<ISelectDirectoryService, SelectDirectoryService>();
        }
    }
}
