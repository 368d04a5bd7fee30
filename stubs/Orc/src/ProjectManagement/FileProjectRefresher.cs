// Stand-in for Orc.ProjectManagement, written for this project; holds only the members the project calls.
using System;
using System.IO;
using Catel;

namespace Orc.ProjectManagement
{
    /// <summary>
    /// Watches a project file, or a project folder with its subfolders, and reports changes.
    /// </summary>
    public class FileProjectRefresher : IProjectRefresher
    {
        private FileSystemWatcher _watcher;

        public FileProjectRefresher(string location)
        {
            Argument.IsNotNullOrWhitespace(nameof(location), location);

            Location = location;
        }

        public string Location { get; }

        public bool IsSubscribed => _watcher is not null;

        public event EventHandler<ProjectLocationEventArgs> Updated;

        public void Subscribe()
        {
            if (_watcher is not null)
            {
                return;
            }

            FileSystemWatcher watcher;
            if (Directory.Exists(Location))
            {
                watcher = new FileSystemWatcher(Location) { IncludeSubdirectories = true };
            }
            else
            {
                var directory = Path.GetDirectoryName(Path.GetFullPath(Location));
                if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory))
                {
                    return;
                }

                watcher = new FileSystemWatcher(directory, Path.GetFileName(Location));
            }

            watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.Size;
            watcher.Changed += OnChanged;
            watcher.Created += OnChanged;
            watcher.Deleted += OnChanged;
            watcher.Renamed += OnChanged;
            watcher.EnableRaisingEvents = true;
            _watcher = watcher;
        }

        public void Unsubscribe()
        {
            if (_watcher is null)
            {
                return;
            }

            _watcher.EnableRaisingEvents = false;
            _watcher.Dispose();
            _watcher = null;
        }

        private void OnChanged(object sender, FileSystemEventArgs e) => Updated?.Invoke(this, new ProjectLocationEventArgs(Location));
    }
}
