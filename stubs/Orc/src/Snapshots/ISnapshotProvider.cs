// Stand-in for Orc.Snapshots, written for this project; holds only the members the project calls.
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Orc.Snapshots
{
    /// <summary>
    /// Supplies the named data parts of a snapshot and writes them back on restore.
    /// </summary>
    public interface ISnapshotProvider
    {
        List<string> GetNames();

        Task StoreDataToSnapshotAsync(string name, Stream stream);

        Task RestoreDataFromSnapshotAsync(string name, Stream stream);

        Task RestoringSnapshotAsync(ISnapshot snapshot);

        Task RestoredSnapshotAsync(ISnapshot snapshot);
    }
}
