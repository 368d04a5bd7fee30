// Stand-in for Orc.Snapshots, written for this project; holds only the members the project calls.
// A snapshot holds, per provider, the data of every name the provider lists; restoring hands each part
// back to the provider that stored it. Snapshots are kept by the storage service.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Catel;
using Catel.Logging;

namespace Orc.Snapshots
{
    public class SnapshotManager : ISnapshotManager
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(SnapshotManager));

        private readonly ISnapshotStorageService _snapshotStorageService;
        private readonly List<ISnapshot> _snapshots = new List<ISnapshot>();
        private readonly List<ISnapshotProvider> _providers = new List<ISnapshotProvider>();

        public SnapshotManager(ISnapshotStorageService snapshotStorageService)
        {
            Argument.IsNotNull(nameof(snapshotStorageService), snapshotStorageService);

            _snapshotStorageService = snapshotStorageService;
        }

        public IEnumerable<ISnapshot> Snapshots
        {
            get
            {
                lock (_snapshots)
                {
                    return _snapshots.ToList();
                }
            }
        }

        public event EventHandler<EventArgs> Loaded;

        public event AsyncEventHandler<SnapshotEventArgs> SnapshotCreatingAsync;

        public event EventHandler<SnapshotEventArgs> SnapshotAdded;

        public event EventHandler<SnapshotEventArgs> SnapshotRestored;

        public void AddProvider(ISnapshotProvider provider)
        {
            Argument.IsNotNull(nameof(provider), provider);

            lock (_providers)
            {
                if (!_providers.Contains(provider))
                {
                    _providers.Add(provider);
                }
            }
        }

        public async Task<ISnapshot> CreateSnapshotAsync(string title, string category)
        {
            var snapshot = new Snapshot
            {
                Title = title,
                Category = category,
                Created = DateTime.Now
            };

            await SnapshotCreatingAsync.SafeInvokeAsync(this, new SnapshotEventArgs(snapshot));

            Log.Debug("Creating snapshot '{0}'", title);

            foreach (var provider in GetProviders())
            {
                foreach (var name in provider.GetNames())
                {
                    using (var stream = new MemoryStream())
                    {
                        await provider.StoreDataToSnapshotAsync(name, stream);
                        snapshot.SetData(GetKey(provider, name), stream.ToArray());
                    }
                }
            }

            return snapshot;
        }

        public void Add(ISnapshot snapshot)
        {
            Argument.IsNotNull(nameof(snapshot), snapshot);

            lock (_snapshots)
            {
                if (_snapshots.Contains(snapshot))
                {
                    return;
                }

                _snapshots.Add(snapshot);
            }

            SnapshotAdded?.Invoke(this, new SnapshotEventArgs(snapshot));
        }

        public void Remove(ISnapshot snapshot)
        {
            if (snapshot is null)
            {
                return;
            }

            lock (_snapshots)
            {
                _snapshots.Remove(snapshot);
            }
        }

        public async Task RestoreSnapshotAsync(ISnapshot snapshot)
        {
            Argument.IsNotNull(nameof(snapshot), snapshot);

            Log.Debug("Restoring snapshot '{0}'", snapshot.Title);

            var providers = GetProviders();
            try
            {
                foreach (var provider in providers)
                {
                    await provider.RestoringSnapshotAsync(snapshot);
                }

                foreach (var provider in providers)
                {
                    var prefix = GetKey(provider, string.Empty);
                    foreach (var key in snapshot.Keys.Where(x => x.StartsWith(prefix, StringComparison.Ordinal)))
                    {
                        using (var stream = new MemoryStream(snapshot.GetData(key) ?? Array.Empty<byte>(), false))
                        {
                            await provider.RestoreDataFromSnapshotAsync(key.Substring(prefix.Length), stream);
                        }
                    }
                }
            }
            finally
            {
                foreach (var provider in providers)
                {
                    await provider.RestoredSnapshotAsync(snapshot);
                }
            }

            SnapshotRestored?.Invoke(this, new SnapshotEventArgs(snapshot));
        }

        public async Task LoadAsync()
        {
            var snapshots = (await _snapshotStorageService.LoadSnapshotsAsync())?.ToList() ?? new List<ISnapshot>();

            lock (_snapshots)
            {
                _snapshots.Clear();
                _snapshots.AddRange(snapshots);
            }

            Log.Debug("Loaded {0} snapshots", snapshots.Count);

            Loaded?.Invoke(this, EventArgs.Empty);
        }

        public Task SaveAsync()
        {
            return _snapshotStorageService.SaveSnapshotsAsync(Snapshots);
        }

        private List<ISnapshotProvider> GetProviders()
        {
            lock (_providers)
            {
                return _providers.ToList();
            }
        }

        private static string GetKey(ISnapshotProvider provider, string name) => $"{provider.GetType().FullName}/{name}";
    }
}
