// Stand-in for Orc.FileSystem's file locker, written for this project; holds only the members the project calls.
// Locking a file means holding "<file>.lock" open with no sharing (deleted again when released): two lockers of the
// same file, in this process or another, take turns. A locker given an existing locker leaves the files that one
// already holds to it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Catel.Logging;

namespace Orc.FileSystem
{
    public sealed class FileLocker : IDisposable
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(FileLocker));

        private static readonly TimeSpan RetryDelay = TimeSpan.FromMilliseconds(50);
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        private readonly FileLocker _existingLocker;
        private readonly Dictionary<string, FileStream> _locks = new Dictionary<string, FileStream>(StringComparer.OrdinalIgnoreCase);

        public FileLocker(FileLocker existingLocker = null)
        {
            _existingLocker = existingLocker;
        }

        /// <summary>
        /// Waits (at most 10 seconds per file) until each file can be locked, then holds the locks until disposed.
        /// </summary>
        public async Task LockFilesAsync(params string[] files)
        {
            foreach (var file in (files ?? Array.Empty<string>()).Where(x => !string.IsNullOrWhiteSpace(x)).Select(System.IO.Path.GetFullPath))
            {
                if (IsLocked(file))
                {
                    continue;
                }

                var lockFile = file + ".lock";
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(lockFile));

                var start = DateTime.UtcNow;
                while (true)
                {
                    try
                    {
                        _locks[file] = new FileStream(lockFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None, 1, FileOptions.DeleteOnClose);
                        break;
                    }
                    catch (IOException) when (DateTime.UtcNow - start < Timeout)
                    {
                        Log.Debug("File '{0}' is locked elsewhere, waiting", file);
                        await Task.Delay(RetryDelay);
                    }
                }
            }
        }

        public void Dispose()
        {
            foreach (var fileLock in _locks.Values)
            {
                fileLock.Dispose();
            }

            _locks.Clear();
        }

        private bool IsLocked(string file) => _locks.ContainsKey(file) || (_existingLocker?.IsLocked(file) ?? false);
    }
}
