/*
 * Keeps a local XML history of releases for the running application and picks the notes that match
 * the version read from the entry assembly. Every public read goes through
 * LoadAndUpdateReleaseHistoryAsync and turns any failure into a logged warning plus a fallback
 * result: null, an empty list, or a default task. The private update path requests notes, sorts
 * the releases, stamps when the current version was first used, saves the file and raises
 * ReleaseNotesUpdated, in that order. Saving keeps a ".backup" copy of the previous file until the
 * new one has been written with content.
 */
namespace Brireren.Services
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Text;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Configuration;
    using Catel.IO;
    using Catel.Logging;
    using Catel.Reflection;
    using Catel.Runtime.Serialization;
    using Catel.Runtime.Serialization.Xml;
    using Catel.Services;
    using Catel.Threading;
    using Models;
    using Newtonsoft.Json;
    using Orc.FileSystem;

    public class ReleaseNotesService : IReleaseNotesService
    {
        #region Constants
        /// <summary>
        /// Default of the General.ReleaseNotesServer setting, which is read on every request.
        /// </summary>
        private const string ReleaseNotesServer = "https://releasenotes.example";
        private const string ReleaseNotesGenerateMethod = "api/releasenotes/generate";
        #endregion

        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(ReleaseNotesService));

        /// <summary>
        /// Full path of the history file, fixed once at construction; SaveReleaseHistory also
        /// derives its backup path from it by appending ".backup".
        /// </summary>
        private readonly string _releaseHistoryFileName;

        private readonly ApplicationInfo _applicationInfo;
        private readonly IXmlSerializer _xmlSerializer;
        private readonly IFileService _fileService;
        private readonly IAppDataService _appDataService;
        private readonly IConfigurationService _configurationService;
        #endregion

        #region Constructors
        public ReleaseNotesService(ApplicationInfo applicationInfo, IXmlSerializer xmlSerializer, IFileService fileService,
            IAppDataService appDataService, IConfigurationService configurationService)
        {
            Argument.IsNotNull(() => applicationInfo);
            Argument.IsNotNull(() => xmlSerializer);
            Argument.IsNotNull(() => fileService);
            Argument.IsNotNull(() => appDataService);
            Argument.IsNotNull(() => configurationService);

            _applicationInfo = applicationInfo;
            _xmlSerializer = xmlSerializer;
            _fileService = fileService;
            _appDataService = appDataService;
            _configurationService = configurationService;

            // The directory is resolved here only once, so a later change to the user-roaming
            // application data location is not seen by this instance.
            _releaseHistoryFileName = Catel.IO.Path.Combine(_appDataService.GetApplicationDataDirectory(ApplicationDataTarget.UserRoaming), "ReleaseHistory.xml");
        }
        #endregion

        #region Events
        /// <summary>
        /// Raised only after the history has been saved, and only when the notes request reported a
        /// change.
        /// </summary>
        public event EventHandler<EventArgs> ReleaseNotesUpdated;
        #endregion

        #region Methods
        /// <summary>
        /// Keeps releases whose version equals the running version, ignoring case. If several
        /// match, the one with the newest ReleaseDate wins, and releases without a date come last
        /// because nulls sort lowest. For example, with the same version dated and undated, the
        /// dated one is returned. No match, or any exception, yields null.
        /// </summary>
        public async Task<Release> GetLatestReleaseNotesAsync()
        {
            try
            {
                var currentVersion = GetCurrentVersion();

                var releaseHistory = await LoadAndUpdateReleaseHistoryAsync();
                var latestReleaseForCurrentVersion = releaseHistory.Releases.Where(r => r.Version.EqualsIgnoreCase(currentVersion))
                    .OrderByDescending(r => r.ReleaseDate).FirstOrDefault();

                return latestReleaseForCurrentVersion;
            }
            catch (Exception e)
            {
                Log.Warning(e, "Failed to get latest release notes");
            }

            return null;
        }

        /// <summary>
        /// Lists all releases, newest ReleaseDate first with undated ones at the end. On failure it
        /// returns an empty list rather than null, so callers can always enumerate the result.
        /// </summary>
        public async Task<List<Release>> GetAllReleaseNotesAsync()
        {
            try
            {
                var releaseHistory = await LoadAndUpdateReleaseHistoryAsync();
                return releaseHistory.Releases.OrderByDescending(r => r.ReleaseDate).ToList();
            }
            catch (Exception e)
            {
                Log.Warning(e, "Failed to update release history ");
            }

            return new List<Release>();
        }

        /// <summary>
        /// Returns the load task directly without awaiting it. The catch only covers exceptions
        /// thrown while creating that task; in that case a task with TaskHelper's default
        /// ReleaseHistory is returned.
        /// </summary>
        public Task<ReleaseHistory> UpdateReleaseHistoryAsync()
        {
            try
            {
                return LoadAndUpdateReleaseHistoryAsync();
            }
            catch (Exception e)
            {
                Log.Warning(e, "Failed to update release history ");
            }

            return TaskHelper<ReleaseHistory>.DefaultValue;
        }

        private async Task<ReleaseHistory> LoadAndUpdateReleaseHistoryAsync()
        {
            var releaseHistory = LoadReleaseHistory();

            return await UpdateReleaseHistoryAsync(releaseHistory);
        }

        /// <summary>
        /// Notes are requested before sorting and before the current-version lookup, so newly
        /// received releases are included in both. The file is saved before the event fires, so
        /// handlers that reread the history see the new state.
        /// </summary>
        private async Task<ReleaseHistory> UpdateReleaseHistoryAsync(ReleaseHistory releaseHistory)
        {
            var currentVersion = GetCurrentVersion();

            var releaseNotesUpdated = await RequestReleaseNotesAsync(releaseHistory, currentVersion);

            // Orders by the text of the version string, not by numeric parts. For example,
            // "1.10.0" sorts before "1.9.0".
            releaseHistory.Releases.Sort((x, y) => x.Version.CompareTo(y.Version));

            var currentVersionRelease = releaseHistory.Releases
                .Where(r => r.Version.EqualsIgnoreCase(currentVersion))
                .OrderByDescending(r => r.ReleaseDate).FirstOrDefault();

            if (currentVersionRelease is not null)
            {
                // FirstUsedOn is set only when it is empty, so later runs keep the original
                // first-use time.
                if (!currentVersionRelease.FirstUsedOn.HasValue)
                {
                    currentVersionRelease.FirstUsedOn = DateTimeOffset.Now;
                }
            }

            // The save always happens, even when nothing was received and no first-use time was
            // set.
            SaveReleaseHistory(releaseHistory);

            if (releaseNotesUpdated)
            {
                ReleaseNotesUpdated?.Invoke(this, EventArgs.Empty);
            }

            return releaseHistory;
        }

        /// <summary>
        /// Posts the request as JSON and files every received note under the release of each of its
        /// fix versions, adding a release with that version and date where none exists. A note
        /// already filed there by Id is not added again. An unreachable server is logged and counts
        /// as no change. Returns whether any note was added.
        /// </summary>
        private async Task<bool> RequestReleaseNotesAsync(ReleaseHistory releaseHistory, string currentVersion)
        {
            PrepareForRequestReleaseNotes(releaseHistory, currentVersion, out var releaseNotesRequest, out _);

            List<ReleaseNote> releaseNotes;
            try
            {
                var server = _configurationService.GetRoamingValue(AppSettings.Application.General.ReleaseNotesServer, ReleaseNotesServer);
                using (var httpClient = new HttpClient())
                using (var content = new StringContent(JsonConvert.SerializeObject(releaseNotesRequest), Encoding.UTF8, "application/json"))
                using (var response = await httpClient.PostAsync($"{server.TrimEnd('/')}/{ReleaseNotesGenerateMethod}", content))
                {
                    response.EnsureSuccessStatusCode();
                    releaseNotes = JsonConvert.DeserializeObject<List<ReleaseNote>>(await response.Content.ReadAsStringAsync()) ?? new List<ReleaseNote>();
                }
            }
            catch (Exception e)
            {
                Log.Warning(e, "Failed to request release notes");
                return false;
            }

            var releaseNotesUpdated = false;
            foreach (var releaseNote in releaseNotes)
            {
                foreach (var fixVersion in releaseNote.FixVersions)
                {
                    var release = releaseHistory.Releases.FirstOrDefault(r => r.Version.EqualsIgnoreCase(fixVersion.Name));
                    if (release is null)
                    {
                        release = new Release { Version = fixVersion.Name, ReleaseDate = fixVersion.ReleaseDate };
                        releaseHistory.Releases.Add(release);
                    }

                    if (release.ReleaseNotes.All(n => n.Id != releaseNote.Id))
                    {
                        release.ReleaseNotes.Add(releaseNote);
                        SortReleaseNotes(release);
                        releaseNotesUpdated = true;
                    }
                }
            }

            return releaseNotesUpdated;
        }

        /// <summary>
        /// Builds the anonymous request from the repository abbreviation, the last known version
        /// and date, and the current version and date. With an empty history, LastVersion is empty
        /// and the lower date is one month before now. Otherwise the first release in descending
        /// ReleaseDate order supplies them, and undated releases sort last in that order.
        /// </summary>
        private void PrepareForRequestReleaseNotes(ReleaseHistory releaseHistory, string currentVersion, out object releaseNotesRequest, out DateTime? lastVersionReleaseDate)
        {
            var repositoryId = _applicationInfo.General.Abbreviation;
            var lastVersion = string.Empty;
            lastVersionReleaseDate = DateTime.Now.AddMonths(-1);

            var latestRelease = releaseHistory.Releases.OrderByDescending(r => r.ReleaseDate).FirstOrDefault();
            if (latestRelease is not null)
            {
                lastVersion = latestRelease.Version;

                if (latestRelease.ReleaseDate.HasValue)
                {
                    lastVersionReleaseDate = latestRelease.ReleaseDate.Value.DateTime;
                }
            }

            var currentVersionReleaseDate = GetCurrentVersionReleaseDate();
            if (!currentVersionReleaseDate.HasValue)
            {
                // Without a readable executable the upper limit falls back to tomorrow, so
                // anything dated today still lies below it.
                currentVersionReleaseDate = DateTime.Today.AddDays(1);
            }

            var upperDateLimit = currentVersionReleaseDate;

            releaseNotesRequest = new
            {
                ProjectId = repositoryId,
                LastVersion = lastVersion,
                LastVersionReleaseDate = lastVersionReleaseDate,
                CurrentVersion = currentVersion,
                CurrentVersionReleaseDate = upperDateLimit,
            };
        }

        /// <summary>
        /// Sorts the notes by ClosedDateTime ascending, with closed notes before open ones. For
        /// example, [closed later, open, closed earlier] becomes [closed earlier, closed later,
        /// open]. Two open notes compare equal, and List.Sort is not stable, so their relative
        /// order may change.
        /// </summary>
        private static void SortReleaseNotes(Release existingRelease)
        {
            existingRelease.ReleaseNotes.Sort((x, y) =>
            {
                if (!x.ClosedDateTime.HasValue && !y.ClosedDateTime.HasValue)
                {
                    return 0;
                }

                if (x.ClosedDateTime.HasValue && !y.ClosedDateTime.HasValue)
                {
                    return -1;
                }

                if (!x.ClosedDateTime.HasValue && y.ClosedDateTime.HasValue)
                {
                    return 1;
                }

                return x.ClosedDateTime.Value.CompareTo(y.ClosedDateTime.Value);
            });
        }

        /// <summary>
        /// A missing file, or a deserializer that returns null, gives a new empty history.
        /// Exceptions from opening or deserializing are not caught here; they reach the caller.
        /// </summary>
        private ReleaseHistory LoadReleaseHistory()
        {
            ReleaseHistory releaseHistory = null;
            if (_fileService.Exists(_releaseHistoryFileName))
            {
                Log.Debug($"Loading release history from '{_releaseHistoryFileName}'");

                using (var fileStream = _fileService.OpenRead(_releaseHistoryFileName))
                {
                    releaseHistory = _xmlSerializer.Deserialize<ReleaseHistory>(fileStream);
                }
            }

            if (releaseHistory is null)
            {
                releaseHistory = new ReleaseHistory();
            }

            return releaseHistory;
        }

        private void SaveReleaseHistory(ReleaseHistory releaseHistory)
        {
            Log.Debug($"Saving release history to '{_releaseHistoryFileName}'");

            // The backup preserves the previous file while it is being recreated, because Create
            // replaces its content.
            var releaseHistoryFileNameBackup = _releaseHistoryFileName + ".backup";

            if (_fileService.Exists(_releaseHistoryFileName))
            {
                var fileInfo = new FileInfo(_releaseHistoryFileName);
                // A zero-length existing file is not copied, so an empty file never replaces a
                // backup that still holds data.
                if (fileInfo.Length > 0)
                {
                    _fileService.Copy(_releaseHistoryFileName, releaseHistoryFileNameBackup);
                }
            }

            using (var fileStream = _fileService.Create(_releaseHistoryFileName))
            {
                _xmlSerializer.Serialize(releaseHistory, fileStream);
            }

            // The backup is deleted only when the new file exists and is non-empty. If
            // serialization throws, the method exits before this point and the backup stays as the
            // last good copy.
            if (_fileService.Exists(_releaseHistoryFileName))
            {
                var fileInfo = new FileInfo(_releaseHistoryFileName);
                if (fileInfo.Length > 0)
                {
                    _fileService.Delete(releaseHistoryFileNameBackup);
                }
            }
        }

        /// <summary>
        /// Prefers the informational version. When that is blank, it uses the three-part assembly
        /// version, such as "1.2.3", as the key for matching releases.
        /// </summary>
        private string GetCurrentVersion()
        {
            var entryAssembly = AssemblyHelper.GetEntryAssembly();

            var currentVersion = entryAssembly.InformationalVersion();
            if (string.IsNullOrWhiteSpace(currentVersion))
            {
                currentVersion = entryAssembly.Version(3);
            }

            return currentVersion;
        }

        /// <summary>
        /// Uses the entry executable's last write time, in UTC, as the release date of the current
        /// build. It returns null when the file cannot be found.
        /// </summary>
        private DateTime? GetCurrentVersionReleaseDate()
        {
            var entryAssembly = AssemblyHelper.GetEntryAssembly();
            var entryExecutable = entryAssembly.GetAssemblyLocation();

            if (_fileService.Exists(entryExecutable))
            {
                return File.GetLastWriteTimeUtc(entryExecutable);
            }

            return null;
        }
        #endregion
    }
}
