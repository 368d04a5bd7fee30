// Stand-in for Orc.Snapshots, written for this project; holds only the members the project calls.
using System;

namespace Orc.Snapshots
{
    public class SnapshotEventArgs : EventArgs
    {
        public SnapshotEventArgs(ISnapshot snapshot)
        {
            Snapshot = snapshot;
        }

        public ISnapshot Snapshot { get; }
    }
}
