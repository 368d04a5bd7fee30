/*
 * Keeps an in-memory map from data file path to field name to .NET type, loaded from a CSV
 * settings file and written back to it. The constructor picks the default settings file, starts a
 * FileSystemWatcher on it and begins an unawaited load. Every later create, rename, delete or
 * change of that file triggers another load, which raises UserDefinedFieldTypesChanged when it
 * succeeds. Saving merges new types into the map and rewrites the whole file under a file lock,
 * with watcher events turned off so the service's own write does not trigger a reload. Lookups
 * only read the map.
 */
using Catel;
using Catel.IO;
using Catel.Logging;
using Catel.Reflection;
using Catel.Services;
using Brireren.ViewModels;
using Orc.Csv;
using Orc.FileSystem;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Path = Catel.IO.Path;

namespace Brireren.Services
{
    public class UserDefinedFieldTypesService : IUserDefinedFieldTypesService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(UserDefinedFieldTypesService));

        private readonly ICsvReaderService _csvReaderService;
        private readonly ICsvWriterService _csvWriterService;
        private readonly IDirectoryService _directoryService;
        private readonly IFileService _fileService;
        private readonly ITypeDescriptionService _typeDescriptionService;
        private readonly IAppDataService _appDataService;

        /// <summary>
        /// The outer key is the data file path exactly as passed in, compared case-sensitively by
        /// the default comparer, and the inner key is the field name. A reload only adds or
        /// overwrites entries, even when it finds fewer rows; a switch to another file clears them.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, Type>> _typesFileContent = new Dictionary<string, Dictionary<string, Type>>();
        private readonly object _typesFileContentLock = new object();
        /// <summary>
        /// Cached by GetDefaultFileName, so the path is worked out only once.
        /// </summary>
        private string _defaultTypesFileName;
        private FileSystemWatcher _fileSystemWatcher;
        /// <summary>
        /// Stops loads from overlapping: a change event that arrives while a load is running is
        /// dropped, not queued.
        /// </summary>
        private bool _isLoading;
        /// <summary>
        /// Path of the settings file that is currently watched, read and written.
        /// </summary>
        private string _typesFileName;

        public UserDefinedFieldTypesService(ICsvReaderService csvReaderService, ICsvWriterService csvWriterService, IDirectoryService directoryService, 
            IFileService fileService, ITypeDescriptionService typeDescriptionService, IAppDataService appDataService)
        {
            Argument.IsNotNull(() => csvReaderService);
            Argument.IsNotNull(() => csvWriterService);
            Argument.IsNotNull(() => directoryService);
            Argument.IsNotNull(() => fileService);
            Argument.IsNotNull(() => typeDescriptionService);
            Argument.IsNotNull(() => appDataService);

            _csvReaderService = csvReaderService;
            _csvWriterService = csvWriterService;
            _directoryService = directoryService;
            _fileService = fileService;
            _typeDescriptionService = typeDescriptionService;
            _appDataService = appDataService;

            // Sets up watching and starts the first load before the constructor returns; the load
            // then continues in the background.
            Initialize();
        }

        public event EventHandler? UserDefinedFieldTypesChanged;

        public void SetFileName(string? fileName = null)
        {
            // An existing watcher is torn down only when a file name was already set; on the first
            // call from Initialize there is none.
            var isSwitching = !string.IsNullOrWhiteSpace(_typesFileName);
            if (isSwitching)
            {
                StopTypesFileWatching();
            }

            // A null, empty or whitespace name falls back to the default path.
            if (string.IsNullOrWhiteSpace(fileName))
            {
                fileName = GetDefaultFileName();
            }

            _typesFileName = fileName;

            StartTypesFileWatching();

            // On a switch the old file's types are dropped and the new file is read; the first
            // file is read by Initialize.
            if (isSwitching)
            {
                lock (_typesFileContentLock)
                {
                    _typesFileContent.Clear();
                }

                _ = LoadTypesAsync();
            }
        }

        /// <summary>
        /// Returns null when either the file path or the field name is missing from the map, e.g. a
        /// field never configured for that file.
        /// </summary>
        public TypeDescription? GetUserDefinedTypeForField(string filePath, string fieldName)
        {
            lock (_typesFileContentLock)
            {
                if (_typesFileContent.TryGetValue(filePath, out var fieldDictionary) && 
                    fieldDictionary.TryGetValue(fieldName, out var type))
                {
                    return _typeDescriptionService.GetTypeDescription(type);
                }
            }

            Log.Debug($"User defined field types '{fieldName}' for file '{filePath}' has not been found. Type definition is required");
            return null;
        }

        public async Task SaveTypesAsync(string filePath, FieldTypeRecognizer[] fieldTypeRecognizers)
        {
            Log.Info($"Saving user defined field types to '{_typesFileName}'");

            // Turned off before writing so this write does not raise Changed and reload the file
            // just saved; the finally block turns it back on even if the write fails.
            _fileSystemWatcher.EnableRaisingEvents = false;
            try
            {
                IEnumerable<UserDefinedFieldType> userDefinedFieldTypes;
                lock (_typesFileContentLock)
                {
                    // Gets or creates the inner dictionary for this file, so the new types go
                    // straight into the shared map.
                    var fields = GetFieldsFromFileContent(filePath);

                    foreach (var field in fieldTypeRecognizers)
                    {
                        // An existing entry with the same field name is overwritten; fields not in
                        // the array keep their earlier types.
                        fields[field.Name] = field.TypeDescription.Type;
                    }

                    // Flattens the whole map, not just this file, into one row per file and field,
                    // so the file is rewritten with every known entry; e.g. two files with three
                    // fields each give six rows.
                    userDefinedFieldTypes = _typesFileContent.SelectMany(@field => @field.Value, (@field, type) => new UserDefinedFieldType
                    {
                        FilePath = @field.Key,
                        FieldName = type.Key,
                        Type = type.Value
                    }).ToList();
                }

                using (var fileLocker = new FileLocker())
                {
                    // The lock is held from before the write until the using block ends.
                    await fileLocker.LockFilesAsync(_typesFileName);

                    await _csvWriterService.WriteRecordsAsync<UserDefinedFieldType, UserDefinedFieldTypeMap>(userDefinedFieldTypes, _typesFileName);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"Failed to save user defined field types to '{_typesFileName}'");
                // The failure is logged and then passed on to the caller.
                throw;
            }
            finally
            {
                _fileSystemWatcher.EnableRaisingEvents = true;
            }
        }

        private void Initialize()
        {
            var fileName = GetDefaultFileName();
            SetFileName(fileName);

            // The task is discarded, so lookups made right after construction may find nothing
            // until the load finishes and the event fires.
            _ = LoadTypesAsync();
        }

        private async Task LoadTypesAsync()
        {
            Log.Info($"Loading user defined field types from '{_typesFileName}'");

            // A load that is already running ends this call early; the flag is set only after the
            // existence check, so a missing file never leaves it set.
            if (_isLoading)
            {
                return;
            }

            // A missing settings file, e.g. on first run or after it is deleted, leaves the map
            // unchanged and raises no event.
            if (!_fileService.Exists(_typesFileName))
            {
                Log.Warning("No user defined field types found");
                return;
            }

            _isLoading = true;

            try
            {
                IEnumerable<UserDefinedFieldType> userDefinedFieldTypes;
                using (var fileLocker = new FileLocker())
                {
                    // Locking before reading keeps this read from overlapping a write made by
                    // another holder of the lock.
                    await fileLocker.LockFilesAsync(_typesFileName);

                    var userDefinedFieldTypesAsList = await _csvReaderService.ReadRecordsAsync<UserDefinedFieldType, UserDefinedFieldTypeMap>(_typesFileName);
                    userDefinedFieldTypes = userDefinedFieldTypesAsList;
                }

                // Rows are grouped per data file so each file's inner dictionary is fetched once;
                // a later row for the same field overwrites an earlier one.
                lock (_typesFileContentLock)
                {
                    foreach (var grouping in userDefinedFieldTypes.GroupBy(x => x.FilePath))
                    {
                        var filePath = grouping.Key;

                        var fields = GetFieldsFromFileContent(filePath);

                        foreach (var userDefinedFieldType in grouping)
                        {
                            var fieldName = userDefinedFieldType.FieldName;
                            fields[fieldName] = userDefinedFieldType.Type;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"Failed to load user defined field types from '{_typesFileName}'");
                throw;
            }
            finally
            {
                // Cleared in finally so a failed read does not block later loads.
                _isLoading = false;
            }

            // Reached only after a successful load; an exception skips the event.
            RaiseUserDefinedFieldTypesChanged();
        }

        private Dictionary<string, Type> GetFieldsFromFileContent(string filePath)
        {
            // On the first request for a path this creates and registers an empty dictionary, so
            // callers can always write into the dictionary they get back.
            if (_typesFileContent.TryGetValue(filePath, out var fields))
            {
                return fields;
            }

            fields = new Dictionary<string, Type>();
            _typesFileContent.Add(filePath, fields);
            return fields;
        }

        private string GetDefaultFileName()
        {
            if (!string.IsNullOrWhiteSpace(_defaultTypesFileName))
            {
                return _defaultTypesFileName;
            }

            // The folder comes from the entry assembly's company attribute, with an empty string
            // as the second argument.
            var company = AssemblyHelper.GetEntryAssembly().Company();
            var appData = Path.GetApplicationDataDirectory(company, string.Empty);
            _defaultTypesFileName = Path.Combine(appData, "UserDefinedFieldTypes.csv");

            return _defaultTypesFileName;
        }

        private void StopTypesFileWatching()
        {
            // Events are turned off and handlers detached before disposal, so no late event starts
            // a load for the old file.
            _fileSystemWatcher.EnableRaisingEvents = false;
            _fileSystemWatcher.Created -= OnTypesFileChanged;
            _fileSystemWatcher.Renamed -= OnTypesFileChanged;
            _fileSystemWatcher.Deleted -= OnTypesFileChanged;
            _fileSystemWatcher.Changed -= OnTypesFileChanged;
            _fileSystemWatcher.Dispose();
            _fileSystemWatcher = null;
        }

        private void StartTypesFileWatching()
        {
            var directory = Path.GetParentDirectory(_typesFileName);
            // The folder is created if it is missing because FileSystemWatcher needs an existing
            // directory.
            if (!_directoryService.Exists(directory))
            {
                _directoryService.Create(directory);
            }

            // The filter is the bare file name, so only that file in the directory is watched;
            // FileName covers create, delete and rename, and LastWrite covers content changes.
            _fileSystemWatcher = new FileSystemWatcher(directory, Path.GetFileName(_typesFileName))
            {
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite,
            };
            _fileSystemWatcher.Created += OnTypesFileChanged;
            _fileSystemWatcher.Renamed += OnTypesFileChanged;
            _fileSystemWatcher.Deleted += OnTypesFileChanged;
            _fileSystemWatcher.Changed += OnTypesFileChanged;
            _fileSystemWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// One save from outside can raise several Changed events, and the _isLoading guard drops
        /// those that arrive while a load is running.
        /// </summary>
        private async void OnTypesFileChanged(object sender, FileSystemEventArgs e)
        {
            Log.Debug($"'{_typesFileName}' has been changed, types should be reloaded");

            try
            {
                await LoadTypesAsync();
            }
            catch (Exception ex)
            {
                Log.Warning(ex, $"Reloading user defined field types from '{_typesFileName}' failed");
            }
        }

        private void RaiseUserDefinedFieldTypesChanged()
        {
            // The null-conditional call reads the handler list once, so a handler removed at the
            // same moment does not lead to a call on null.
            UserDefinedFieldTypesChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
