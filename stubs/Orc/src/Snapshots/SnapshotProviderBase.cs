// Stand-in for Orc.Snapshots, written for this project; holds only the members the project calls.
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Catel;
using Catel.IoC;

namespace Orc.Snapshots
{
    /// <summary>
    /// A provider adds itself to the snapshot manager it is given.
    /// </summary>
    public abstract class SnapshotProviderBase : ISnapshotProvider
    {
        protected SnapshotProviderBase(ISnapshotManager snapshotManager, IServiceLocator serviceLocator)
        {
            Argument.IsNotNull(nameof(snapshotManager), snapshotManager);
            Argument.IsNotNull(nameof(serviceLocator), serviceLocator);

            SnapshotManager = snapshotManager;

            snapshotManager.AddProvider(this);
        }

        protected ISnapshotManager SnapshotManager { get; }

        public abstract List<string> GetNames();

        public abstract Task StoreDataToSnapshotAsync(string name, Stream stream);

        public abstract Task RestoreDataFromSnapshotAsync(string name, Stream stream);

        public virtual Task RestoringSnapshotAsync(ISnapshot snapshot) => Task.CompletedTask;

        public virtual Task RestoredSnapshotAsync(ISnapshot snapshot) => Task.CompletedTask;
    }
}
