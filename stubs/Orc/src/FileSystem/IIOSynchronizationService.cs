// Stand-in for Orc.FileSystem, written for this project; holds only the members the project calls.
using System;
using System.Threading.Tasks;

namespace Orc.FileSystem
{
    public interface IIOSynchronizationService
    {
        event EventHandler<PathEventArgs> RefreshRequired;

        Task<bool> ExecuteReadingAsync(string path, Func<string, Task<bool>> readAsync);

        Task<bool> ExecuteWritingAsync(string path, Func<string, Task<bool>> writeAsync);

        IDisposable AcquireWriteLock(string path, bool notifyOnRelease = true);

        Task StartWatchingForChangesAsync(string path);

        Task StopWatchingForChangesAsync(string path);
    }
}
