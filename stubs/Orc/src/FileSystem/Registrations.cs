// Stand-in for Orc.FileSystem, written for this project; holds only the members the project calls.
using System.Runtime.CompilerServices;
using Catel.IoC;

namespace Orc.FileSystem
{
    internal static class FileSystemRegistrations
    {
        [ModuleInitializer]
        internal static void Register()
        {
            var serviceLocator = ServiceLocator.Default;
            serviceLocator.RegisterTypeIfNotYetRegistered<IFileService, FileService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IDirectoryService, DirectoryService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IIOSynchronizationService, IOSynchronizationService>();
        }
    }
}
