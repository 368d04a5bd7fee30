// Stand-in for Orc.Snapshots' default service registrations, written for this project.
using System.Runtime.CompilerServices;
using Catel.IoC;

namespace Orc.Snapshots
{
    internal static class SnapshotsRegistrations
    {
        [ModuleInitializer]
        internal static void Register()
        {
            var serviceLocator = ServiceLocator.Default;
            serviceLocator.RegisterTypeIfNotYetRegistered<ISnapshotStorageService, FileSystemSnapshotStorageService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<ISnapshotManager, SnapshotManager>();
        }
    }
}
