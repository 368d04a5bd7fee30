// Stand-in for Orc.Snapshots, written for this project; holds only the members the project calls.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Orc.Snapshots
{
    public interface ISnapshotStorageService
    {
        Task<IEnumerable<ISnapshot>> LoadSnapshotsAsync();

        Task SaveSnapshotsAsync(IEnumerable<ISnapshot> snapshots);
    }
}
