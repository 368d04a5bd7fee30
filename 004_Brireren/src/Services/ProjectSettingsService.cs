/*
 * Keeps per-project settings as named string values in an XML file whose path comes from the
 * location service, with two memory layers in front of it: the injected cache service holding
 * typed values per name and project, and a static per-file dictionary of raw strings. Reads check
 * the typed cache, then the per-file dictionary, which is loaded from disk once per path. Writes
 * update the typed cache, change the dictionary entry and rewrite the whole file from that
 * dictionary. A change event follows only a successful file write and can be muted with a
 * disposable token.
 */
namespace Brireren.Services
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Xml.Linq;
    using Catel;
    using Catel.Logging;
    using Catel.Threading;
    using Orc.FileSystem;

    /// <summary>
    /// Service that contains settings for projects.
    /// </summary>
    internal class ProjectSettingsService : IProjectSettingsService
    {
        #region Constants
        private static readonly ILog Log = LogManager.GetLogger(typeof(ProjectSettingsService));

        /// <summary>
        /// Shared by every instance and keyed by settings file path, mapping element names to raw
        /// strings. Entries are added on first access and never removed, so after the first load
        /// the file on disk is not read again.
        /// </summary>
        private static readonly IDictionary<string, Dictionary<string, string>> DynamicConfigurationsCache =
            new ConcurrentDictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// Guards both the first load into the configuration cache and every file save, so one path
        /// is never loaded twice and no two saves overlap, even for different files.
        /// </summary>
        private static readonly object _lockerObject = new object();
        #endregion

        #region Fields
        private readonly IProjectSettingLocationService _projectSettingLocationService;
        private readonly IFileService _fileService;
        private readonly IProjectSettingsCacheService _projectSettingsCacheService;
        /// <summary>
        /// A plain flag rather than a counter, so disposing any one token turns notifications back
        /// on.
        /// </summary>
        private bool _suspendNotifications;
        #endregion

        #region Constructors
        public ProjectSettingsService(IProjectSettingsCacheService projectSettingsCacheService,
            IProjectSettingLocationService projectSettingLocationService, IFileService fileService)
        {
            Argument.IsNotNull(() => projectSettingsCacheService);
            Argument.IsNotNull(() => projectSettingLocationService);
            Argument.IsNotNull(() => fileService);

            _projectSettingsCacheService = projectSettingsCacheService;
            _projectSettingLocationService = projectSettingLocationService;
            _fileService = fileService;
        }
        #endregion

        #region Events
        public event AsyncEventHandler<ProjectSettingsEventArgs> ProjectSettingsChangedAsync;
        #endregion

        #region Methods
        /// <summary>
        /// Only the event is skipped while the token lives; cache updates and file writes still
        /// happen.
        /// </summary>
        public IDisposable SuspendNotifications()
        {
            return new DisposableToken<ProjectSettingsService>(this, x => x.Instance._suspendNotifications = true,
                x => x.Instance._suspendNotifications = false);
        }

        public async Task<TValue> GetValueAsync<TValue>(string projectLocation, string name, TValue defaultValue)
        {
            Argument.IsNotNullOrEmpty(() => name);

            // All blank or whitespace locations map to the empty string, so they share one cache
            // key and one settings file.
            if (string.IsNullOrWhiteSpace(projectLocation))
            {
                projectLocation = string.Empty;
            }

            try
            {
                Log.DebugIfAttached($"Getting value for project setting property '{name}' for project '{projectLocation}'");

                // The cache is keyed by the raw name, while the file lookup below uses the
                // AdaptToXName form.
                if (_projectSettingsCacheService.TryGetValue(name, projectLocation, out var value))
                {
                    // Note: only take items in the cache if they are changed from the default value, once the
                    // configuration is persisted then we can remove it from the cache again

                    if (!Equals(value, defaultValue))
                    {
                        if (value is TValue)
                        {
                            // Note: only use cache if cached value type equals requested value type
                            return (TValue)value;
                        }
                    }
                }

                // Reached when nothing is cached, the cached value equals the default, or its type
                // is not TValue. With default 0, a cached 5 is returned above, but a cached 0
                // comes here and is read again from the in-memory file dictionary.
                var xName = name.AdaptToXName();
                var result = await ReadFromSettingsAsync(xName, projectLocation, defaultValue).ConfigureAwait(false);
                value = result;

                // The result is cached even when it is just the default, which is why the equality
                // check above sends such entries back to the dictionary.
                _projectSettingsCacheService.SetValue(name, projectLocation, value);
                return (TValue)value;
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"Failed to get value for project setting property '{name}' for project '{projectLocation}'");
            }

            // Any failure, including a failed conversion or cast, is logged and the caller gets
            // the default instead of an exception.
            return defaultValue;
        }

        public virtual async Task SetValueAsync(string projectLocation, string name, object value, bool force = false)
        {
            Argument.IsNotNullOrEmpty(() => name);

            if (string.IsNullOrWhiteSpace(projectLocation))
            {
                projectLocation = string.Empty;
            }

            try
            {
                Log.DebugIfAttached($"Setting value for project setting property '{name}' to '{value}' for project '{projectLocation}'");

                // Without force, the file is written when nothing is cached yet or the cached
                // value differs, so setting the same value twice writes once.
                var writeToSettingsFile = true;

                if (!force && _projectSettingsCacheService.TryGetValue(name, projectLocation, out var cachedValue))
                {
                    writeToSettingsFile = !Equals(cachedValue, value);
                }

                // Updated before the write and kept even if the write fails or the value is null,
                // so later reads return this value while the file may still hold the old one.
                _projectSettingsCacheService.SetValue(name, projectLocation, value);

                if (writeToSettingsFile)
                {
                    var xName = name.AdaptToXName();
                    // A null value or a failed save returns false, so no event is raised.
                    if (await WriteToSettingsAsync(xName, projectLocation, value).ConfigureAwait(false))
                    {
                        await RaiseSettingsChangedAsync(projectLocation, name).ConfigureAwait(false);
                    }
                }
                    
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"Failed to set value '{ObjectToStringHelper.ToString(value)}' to project setting property '{name}' for project '{projectLocation}'");
            }
        }

        /// <summary>
        /// Handler exceptions are logged here, so a failing subscriber does not fail the set call.
        /// </summary>
        private async Task RaiseSettingsChangedAsync(string projectLocation, string name)
        {
            try
            {
                if (_suspendNotifications)
                {
                    return;
                }

                await ProjectSettingsChangedAsync.SafeInvokeAsync(this, new ProjectSettingsEventArgs(projectLocation, name))
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"An exception has occurred after raising ProjectSettingsChangedAsync event for project '{projectLocation}', setting name '{name}'");
            }
        }

        /// <summary>
        /// Returns true only when the file was saved; a null value leaves the file and its stored
        /// entry unchanged.
        /// </summary>
        private async Task<bool> WriteToSettingsAsync(string name, string projectLocation, object value)
        {
            Argument.IsNotNullOrEmpty(() => name);

            if (ReferenceEquals(value, null))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(projectLocation))
            {
                projectLocation = string.Empty;
            }

            var projectSettingsFile = _projectSettingLocationService.GetProjectSettingsFile(projectLocation);

            var configuration = await GetCachedDynamicConfigurationAsync(projectSettingsFile).ConfigureAwait(false);
            var valueType = value.GetType();

            // Stored as a string; ReadFromSettingsAsync converts it back to the requested type
            // with StringToObjectHelper.
            var s = ObjectToStringHelper.ToString(value);

            // Changes the shared dictionary before the save, so a failed save still leaves the new
            // string in memory for later reads.
            lock (configuration)
            {
                configuration[name] = s;
            }

            try
            {
                void AddProjectSettingsFile()
                {
                    lock (_lockerObject)
                    {
                        // Rebuilds the whole file from every dictionary entry, one element per name
                        // with the string as content, replacing the full file rather than patching
                        // one element. Built under the save lock, so a later save never writes
                        // fewer entries than an earlier one.
                        XDocument xDocument;
                        lock (configuration)
                        {
                            xDocument = new XDocument(
                                new XDeclaration("1.0", "utf-8", "no"),
                                    new XElement("ProjectSettings",
                                        from config in configuration
                                            select new XElement(config.Key,
                                                                new XAttribute("type", valueType.ToString()))
                                    { Value = config.Value }));
                        }

                        // Runs on a background thread under the shared lock so saves never
                        // overlap.
                        xDocument.Save(projectSettingsFile);
                    }
                }

                await TaskHelper.Run(AddProjectSettingsFile).ConfigureAwait(false);
            }
            catch (IOException ex)
            {
                string[] fileLockingProcesses = null;

                // Only for this HResult are the locking processes looked up to name them in the
                // warning; other IO errors get the plain warning.
                if (unchecked((uint)ex.GetHResult()) == 0x80070020)
                {
                    fileLockingProcesses = FileLockInfo.GetProcessesLockingFile(projectSettingsFile);
                }

                if (fileLockingProcesses?.Any() != true)
                {
                    Log.Warning(ex, $"Failed to write to project settings file '{projectSettingsFile}'");
                    return false;
                }

                Log.Warning(
                    $"Failed to write to project settings file '{projectSettingsFile}'. The file is locked by: {string.Join(", ", fileLockingProcesses)}");

                return false;
            }

            return true;
        }
        #endregion

        #region Functions
        /// <summary>
        /// Loads each path at most once, blocking on the load inside the lock, and returns the
        /// shared dictionary itself, so all callers read and change one instance.
        /// </summary>
        private Task<Dictionary<string, string>> GetCachedDynamicConfigurationAsync(string projectSettingsFile)
        {
            Argument.IsNotNullOrEmpty(() => projectSettingsFile);

            Dictionary<string, string> existingConfiguration;

            lock (_lockerObject)
            {
                if (!DynamicConfigurationsCache.TryGetValue(projectSettingsFile, out existingConfiguration))
                {
                    existingConfiguration = CreateConfigurationInstanceAsync(projectSettingsFile).Result;
                    DynamicConfigurationsCache.Add(projectSettingsFile, existingConfiguration);
                }
            }

            return TaskHelper<Dictionary<string, string>>.FromResult(existingConfiguration);
        }

        private Task<Dictionary<string, string>> CreateConfigurationInstanceAsync(string projectSettingsFile)
        {
            Argument.IsNotNullOrEmpty(() => projectSettingsFile);

            // A missing file gives an empty dictionary, so the first write creates the file.
            if (_fileService.Exists(projectSettingsFile))
            {
                return TaskHelper.Run(() => ReadProjectSettingsFile(projectSettingsFile));
            }

            var emptySettings = new Dictionary<string, string>();

            return TaskHelper<Dictionary<string, string>>.FromResult(emptySettings);
        }

        private Dictionary<string, string> ReadProjectSettingsFile(string projectSettingsFile)
        {
            try
            {
                using var stream = _fileService.OpenRead(projectSettingsFile);

                var xDocument = XDocument.Load(stream);
                if (xDocument.Root == null)
                {
                    return new Dictionary<string, string>();
                }

                // Empty elements are skipped and so read as missing. Two elements with the same
                // name make ToDictionary throw, which is caught below and gives an empty
                // dictionary.
                var result = (from x in xDocument.Root.Elements() 
                        where x.IsEmpty == false
                        select x).ToDictionary(
                    x => x.Name.ToString(), 
                    x => x.Value);

                return result;
            }
            catch (Exception ex)
            {
                Log.Warning(ex, $"Failed to read file '{projectSettingsFile}'");
            }

            return new Dictionary<string, string>();
        }

        private async Task<TValue> ReadFromSettingsAsync<TValue>(string name, string projectLocation, TValue defaultValue)
        {
            Argument.IsNotNullOrEmpty(() => name);

            if (string.IsNullOrWhiteSpace(projectLocation))
            {
                projectLocation = string.Empty;
            }

            var projectSettingsFile = _projectSettingLocationService.GetProjectSettingsFile(projectLocation);

            var configuration = await GetCachedDynamicConfigurationAsync(projectSettingsFile).ConfigureAwait(false);

            string s;
            lock (configuration)
            {
                configuration.TryGetValue(name, out s);
            }

            if (string.IsNullOrEmpty(s))
            {
                return defaultValue;
            }

            // Conversion errors are not caught here; they reach the catch in GetValueAsync.
            var value = (TValue)StringToObjectHelper.ToRightType(typeof(TValue), s);
            return value;
        }
        #endregion
    }

}
