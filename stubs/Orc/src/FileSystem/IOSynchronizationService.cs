// Stand-in for Orc.FileSystem, written for this project; holds only the members the project calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Catel;
using Catel.Logging;

namespace Orc.FileSystem
{
    /// <summary>
    /// Serializes reads and writes per path and reports changes under watched paths, except those
    /// made while a write runs or a write lock is held (reported once on release when asked for).
    /// </summary>
    public class IOSynchronizationService : IIOSynchronizationService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(IOSynchronizationService));

        private readonly Dictionary<string, SemaphoreSlim> _locks = new Dictionary<string, SemaphoreSlim>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, FileSystemWatcher> _watchers = new Dictionary<string, FileSystemWatcher>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, int> _writeScopes = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> _changedDuringWrite = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly object _lock = new object();

        public event EventHandler<PathEventArgs> RefreshRequired;

        public Task<bool> ExecuteReadingAsync(string path, Func<string, Task<bool>> readAsync) => ExecuteAsync(path, readAsync, false);

        public Task<bool> ExecuteWritingAsync(string path, Func<string, Task<bool>> writeAsync) => ExecuteAsync(path, writeAsync, true);

        public IDisposable AcquireWriteLock(string path, bool notifyOnRelease = true)
        {
            Argument.IsNotNullOrWhitespace(nameof(path), path);

            var key = Normalize(path);
            EnterWriteScope(key);
            return new WriteScope(() => LeaveWriteScope(key, notifyOnRelease));
        }

        public Task StartWatchingForChangesAsync(string path)
        {
            Argument.IsNotNullOrWhitespace(nameof(path), path);

            var key = Normalize(path);
            lock (_lock)
            {
                if (_watchers.ContainsKey(key))
                {
                    return Task.CompletedTask;
                }

                FileSystemWatcher watcher;
                if (Directory.Exists(key))
                {
                    watcher = new FileSystemWatcher(key) { IncludeSubdirectories = true };
                }
                else if (File.Exists(key))
                {
                    watcher = new FileSystemWatcher(Path.GetDirectoryName(key), Path.GetFileName(key));
                }
                else
                {
                    Log.Warning("Cannot watch '{0}': it does not exist", path);
                    return Task.CompletedTask;
                }

                watcher.Changed += (s, e) => OnChanged(key);
                watcher.Created += (s, e) => OnChanged(key);
                watcher.Deleted += (s, e) => OnChanged(key);
                watcher.Renamed += (s, e) => OnChanged(key);
                watcher.EnableRaisingEvents = true;
                _watchers[key] = watcher;
            }

            return Task.CompletedTask;
        }

        public Task StopWatchingForChangesAsync(string path)
        {
            var key = Normalize(path);
            lock (_lock)
            {
                if (_watchers.TryGetValue(key, out var watcher))
                {
                    watcher.EnableRaisingEvents = false;
                    watcher.Dispose();
                    _watchers.Remove(key);
                }
            }

            return Task.CompletedTask;
        }

        private async Task<bool> ExecuteAsync(string path, Func<string, Task<bool>> action, bool isWrite)
        {
            Argument.IsNotNullOrWhitespace(nameof(path), path);
            Argument.IsNotNull(nameof(action), action);

            var key = Normalize(path);
            SemaphoreSlim semaphore;
            lock (_lock)
            {
                if (!_locks.TryGetValue(key, out semaphore))
                {
                    semaphore = new SemaphoreSlim(1, 1);
                    _locks[key] = semaphore;
                }
            }

            await semaphore.WaitAsync();
            if (isWrite)
            {
                EnterWriteScope(key);
            }

            try
            {
                return await action(path);
            }
            finally
            {
                if (isWrite)
                {
                    LeaveWriteScope(key, false);
                }

                semaphore.Release();
            }
        }

        private void EnterWriteScope(string key)
        {
            lock (_lock)
            {
                _writeScopes.TryGetValue(key, out var count);
                _writeScopes[key] = count + 1;
            }
        }

        private void LeaveWriteScope(string key, bool notify)
        {
            bool raise;
            lock (_lock)
            {
                var count = _writeScopes.TryGetValue(key, out var current) ? current - 1 : 0;
                if (count > 0)
                {
                    _writeScopes[key] = count;
                    return;
                }

                _writeScopes.Remove(key);
                raise = notify && _changedDuringWrite.Remove(key);
                _changedDuringWrite.Remove(key);
            }

            if (raise)
            {
                RefreshRequired?.Invoke(this, new PathEventArgs(key));
            }
        }

        private void OnChanged(string key)
        {
            lock (_lock)
            {
                if (_writeScopes.ContainsKey(key))
                {
                    _changedDuringWrite.Add(key);
                    return;
                }
            }

            RefreshRequired?.Invoke(this, new PathEventArgs(key));
        }

        private static string Normalize(string path) => Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

        private sealed class WriteScope : IDisposable
        {
            private Action _release;

            public WriteScope(Action release)
            {
                _release = release;
            }

            public void Dispose()
            {
                Interlocked.Exchange(ref _release, null)?.Invoke();
            }
        }
    }
}
