/*
 * Keeps the user colour provider in step with a CSV file. Changes in the provider are saved after
 * a one-second pause, and outside edits to the file, reported by a FileSystemWatcher, trigger a
 * reload. The constructor points the service at UserColors.csv in the application data folder of
 * the entry assembly's company and starts watching that file. Loading merges an optional fallback
 * file under the main file, then refills the provider on the dispatcher. The _isLoadingColors flag
 * blocks overlapping loads and keeps the provider changes made by a load from scheduling a save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Catel;
using Catel.Logging;
using Catel.Reflection;
using Catel.Services;
using Brireren.Coloring;
using Brireren.Providers;
using Orc.Csv;
using Orc.FileSystem;
using Path = Catel.IO.Path;

namespace Brireren.Services
{
    public class UserColorService : IFallbackUserColorService
    {
        #region Fields
        private readonly ICsvReaderService _csvReaderService;
        private readonly ICsvWriterService _csvWriterService;
        private readonly IDirectoryService _directoryService;
        private readonly IDispatcherService _dispatcherService;
        private readonly IFileService _fileService;
        /// <summary>
        /// Debounce timer: each colour change restarts it, so saving happens only after a full
        /// second with no further change.
        /// </summary>
        private readonly DispatcherTimer _saveDispatcherTimer;
        private readonly IUserColorsProvider _userColorsProvider;

        private string? _fileName;
        private string? _fallbackFileName;
        private FileSystemWatcher? _fileSystemWatcher;
        /// <summary>
        /// Stays set for the whole of LoadUserColorsAsync, including the refill of the provider.
        /// </summary>
        private bool _isLoadingColors;

        private static readonly ILog Log = LogManager.GetLogger(typeof (UserColorService));
        #endregion

        #region Constructors
        public UserColorService(IUserColorsProvider userColorsProvider, ICsvReaderService csvReaderService, ICsvWriterService csvWriterService, IDirectoryService directoryService, IFileService fileService, IDispatcherService dispatcherService)
        {
            Argument.IsNotNull(nameof(userColorsProvider), userColorsProvider);
            Argument.IsNotNull(nameof(csvReaderService), csvReaderService);
            Argument.IsNotNull(nameof(csvWriterService), csvWriterService);
            Argument.IsNotNull(nameof(directoryService), directoryService);
            Argument.IsNotNull(nameof(fileService), fileService);
            Argument.IsNotNull(nameof(dispatcherService), dispatcherService);

            _userColorsProvider = userColorsProvider;
            _csvReaderService = csvReaderService;
            _csvWriterService = csvWriterService;
            _directoryService = directoryService;
            _fileService = fileService;
            _dispatcherService = dispatcherService;

            // Runs before the UserColorChanged subscription and the timer are set up, and creates
            // the folder and the watcher.
            ResetUserColorsFileName();

            _userColorsProvider.UserColorChanged += OnUserColorChanged;

            _saveDispatcherTimer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(1),
            };
            _saveDispatcherTimer.Tick += OnSaveDispatcherTimerTick;
        }
        #endregion

        public async Task SaveUserColorsAsync()
        {
            Log.Debug($"Saving user colors to '{_fileName}'");

            // Watcher events are turned off during the write so that this service's own save does
            // not trigger a reload. The finally block turns them back on even when the write
            // fails.
            _fileSystemWatcher.EnableRaisingEvents = false;

            try
            {
                using var fileLocker = new FileLocker(null);
                // Locks the file for the duration of the write; the lock is released when the
                // using scope ends.
                await fileLocker.LockFilesAsync(new[] { _fileName });
                await _csvWriterService.WriteRecordsAsync<UserColor, UserColorMap>(_userColorsProvider.Values, _fileName);
            }
            finally
            {
                _fileSystemWatcher.EnableRaisingEvents = true;
            }
        }

        public async Task LoadUserColorsAsync()
        {
            if (_isLoadingColors)
            {
                // While a load is in progress, for example one started by a burst of watcher
                // events, later calls return at once without loading.
                return;
            }

            Log.Debug("Loading user colors");

            _isLoadingColors = true;

            try
            {
                var colorsDictionary = new Dictionary<string, UserColor>();

                var loaded = false;

                #region Check fallback user colors
                if (!string.IsNullOrEmpty(_fallbackFileName) && _fileService.Exists(_fallbackFileName))
                {
                    Log.Debug($"Loading user colors from '{_fallbackFileName}'");

                    using var fileLocker = new FileLocker(null);
                    await fileLocker.LockFilesAsync(new[] { _fallbackFileName });

                    var colorsFromFile = await _csvReaderService.ReadRecordsAsync<UserColor, UserColorMap>(_fallbackFileName);
                    // When several fallback records share a Value, only the first is kept.
                    colorsDictionary = colorsFromFile
                        .GroupBy(x => x.Value)
                        .ToDictionary(x => x.Key, x => x.First());

                    loaded = true;
                }
                #endregion

                if (!string.IsNullOrEmpty(_fileName) && _fileService.Exists(_fileName))
                {
                    Log.Debug($"Loading user colors from '{_fileName}'");

                    using var fileLocker = new FileLocker(null);
                    await fileLocker.LockFilesAsync(new[] { _fileName });

                    var colorsFromFile = await _csvReaderService.ReadRecordsAsync<UserColor, UserColorMap>(_fileName);
                    foreach (var colorFromFile in colorsFromFile)
                    {
                        // Records from the main file overwrite fallback records with the same
                        // Value, and later rows win. A fallback entry and a main entry for the
                        // same value leave the main entry.
                        colorsDictionary[colorFromFile.Value] = colorFromFile;
                    }

                    loaded = true;
                }

                if (!loaded)
                {
                    Log.Debug("No user colors found, using default colors");
                    // When neither file exists, the provider's current colours are left as they
                    // are.
                    return;
                }

                // Clearing and refilling run on the dispatcher while _isLoadingColors is still
                // true, so the resulting UserColorChanged events do not start the save timer.
                _dispatcherService.Invoke(() =>
                {
                    _userColorsProvider.Clear();

                    foreach (var color in colorsDictionary.Values)
                    {
                        _userColorsProvider.Add(color.Value, color);
                    }
                }, true);
            }
            finally
            {
                _isLoadingColors = false;
            }
        }

        public void ResetUserColorsFileName()
        {
            var applicationCompany = AssemblyExtensions.Company(AssemblyHelper.GetEntryAssembly());
            var directory = Path.GetApplicationDataDirectory(applicationCompany);

            // Switches the service back to the default file, moving the watcher to that file.
            SetUserColorsFileName(Path.Combine(directory, "UserColors.csv"));
        }

        public void SetUserColorsFileName(string fileName)
        {
            Argument.IsNotNullOrEmpty(nameof(fileName), fileName);

            // The first call, made by the constructor, has no previous file and so no watcher to
            // stop.
            if (!string.IsNullOrWhiteSpace(_fileName))
            {
                StopUserColorsFileWatching();
            }

            _fileName = fileName;

            StartUserColorsFileWatching();
        }

        public void SetFallbackUserColorsFileName(string fileName)
        {
            // Only stores the name. The fallback file is read on the next LoadUserColorsAsync and
            // is not watched.
            _fallbackFileName = fileName;
        }

        private void OnUserColorChanged(object? sender, UserColorChangedEventArgs e)
        {
            if (_isLoadingColors)
            {
                return;
            }

            // Stopping and then starting restarts the interval: a change made 0.8 s into the wait
            // pushes the save to 1 s after that change.
            if (_saveDispatcherTimer.IsEnabled)
            {
                _saveDispatcherTimer.Stop();
            }

            _saveDispatcherTimer.Start();
        }

        private async void OnSaveDispatcherTimerTick(object? sender, EventArgs e)
        {
            // Stops first so the timer fires once per burst of changes; it starts again only on a
            // new change.
            _saveDispatcherTimer.Stop();

            try
            {
                await SaveUserColorsAsync();
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"Failed to save user colors to '{_fileName}'");
            }
        }

        private void StartUserColorsFileWatching()
        {
            // Creates the file's folder if needed, because FileSystemWatcher requires an existing
            // directory.
            var directory = Path.GetParentDirectory(_fileName);
            if (!_directoryService.Exists(directory))
            {
                _directoryService.Create(directory);
            }

            _fileSystemWatcher = new FileSystemWatcher(directory, Path.GetFileName(_fileName));
            // Filters on the file name only. Name and last-write notifications cover creation,
            // rename, deletion and content changes, and all of them go to one reload handler.
            _fileSystemWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite;
            _fileSystemWatcher.Created += OnUsersColorFileChanged;
            _fileSystemWatcher.Renamed += OnUsersColorFileChanged;
            _fileSystemWatcher.Deleted += OnUsersColorFileChanged;
            _fileSystemWatcher.Changed += OnUsersColorFileChanged;
            _fileSystemWatcher.EnableRaisingEvents = true;
        }

        private void StopUserColorsFileWatching()
        {
            _fileSystemWatcher.EnableRaisingEvents = false;

            _fileSystemWatcher.Created -= OnUsersColorFileChanged;
            _fileSystemWatcher.Renamed -= OnUsersColorFileChanged;
            _fileSystemWatcher.Deleted -= OnUsersColorFileChanged;
            _fileSystemWatcher.Changed -= OnUsersColorFileChanged;

            // Disposes and clears the watcher before a new one is created for the next file.
            _fileSystemWatcher.Dispose();
            _fileSystemWatcher = null;
        }

        private async void OnUsersColorFileChanged(object? sender, FileSystemEventArgs e)
        {
            Log.Debug($"'{_fileName}' has been changed, user colors should be reloaded");

            // Any change, including deletion, triggers a full load. If the file is gone and no
            // fallback exists, the current colours remain.
            try
            {
                await LoadUserColorsAsync();
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"Failed to reload user colors from '{_fileName}'");
            }
        }
    }
}
