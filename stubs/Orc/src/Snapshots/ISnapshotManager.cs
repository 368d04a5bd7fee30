// Stand-in for Orc.Snapshots, written for this project; holds only the members the project calls.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Catel;

namespace Orc.Snapshots
{
    public interface ISnapshotManager
    {
        IEnumerable<ISnapshot> Snapshots { get; }

        event EventHandler<EventArgs> Loaded;

        event AsyncEventHandler<SnapshotEventArgs> SnapshotCreatingAsync;

        event EventHandler<SnapshotEventArgs> SnapshotAdded;

        event EventHandler<SnapshotEventArgs> SnapshotRestored;

        void AddProvider(ISnapshotProvider provider);

        Task<ISnapshot> CreateSnapshotAsync(string title, string category);

        void Add(ISnapshot snapshot);

        void Remove(ISnapshot snapshot);

        Task RestoreSnapshotAsync(ISnapshot snapshot);

        Task LoadAsync();

        Task SaveAsync();
    }
}
