/*
 * Maps each project to a settings folder under the application data root's "projects" folder. The
 * folder names are remembered in an XML lookup file in the user's roaming data folder. The lookup
 * is loaded once and cached. A project seen for the first time gets a folder name from its last
 * path segment, with a numeric suffix when the name is already taken, and the lookup is saved
 * again. An optional subfolder and scope folder are added, and the final directory is created.
 */
namespace Brireren.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Catel;
    using Catel.IO;
    using Catel.Logging;
    using Catel.Services;
    using Orc.FileSystem;
    using Path = System.IO.Path;

    public class ProjectSettingLocationService : IProjectSettingLocationService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ProjectSettingLocationService));

        /// <summary>
        /// Element and attribute names of the lookup file: a Dictionary root holding Item elements,
        /// each with ProjectLocation and SettingsDirectoryName attributes.
        /// </summary>
        private const string XNameDictionary = "Dictionary";
        private const string XNameKeyValuePair = "Item";
        private const string XNameKey = "ProjectLocation";
        private const string XNameValue = "SettingsDirectoryName";
        private readonly IApplicationDataService _applicationDataService;
        private readonly IFileService _fileService;
        private readonly IDirectoryService _directoryService;
        private readonly IAppDataService _appDataService;

        /// <summary>
        /// Null until the first lookup, then holds everything read from the file plus any names
        /// added later.
        /// </summary>
        private IDictionary<string, string> _dictionary;

        private readonly object _dictionaryLock = new object();

        public ProjectSettingLocationService(IApplicationDataService applicationDataService, IFileService fileService,
            IDirectoryService directoryService, IAppDataService appDataService)
        {
            Argument.IsNotNull(() => applicationDataService);
            Argument.IsNotNull(() => fileService);
            Argument.IsNotNull(() => directoryService);
            Argument.IsNotNull(() => appDataService);

            _applicationDataService = applicationDataService;
            _fileService = fileService;
            _directoryService = directoryService;
            _appDataService = appDataService;

            SeparatePerProject = true;
        }

        public bool SeparatePerProject { get; set; }

        public virtual string GetFileSpecificDataDirectory(string projectName, string directoryName = null, string scope = null)
        {
            Log.Debug($"Determining the project directory for projectName: '{projectName}' | directoryName: '{directoryName}' | scope: '{scope}'");

            // When separation is off, or the name is null or blank, every project shares the
            // folder mapped for "generic".
            if (!SeparatePerProject || string.IsNullOrWhiteSpace(projectName))
            {
                projectName = "generic";
            }

            var appDataRoot = _applicationDataService.GetApplicationDataRoot();
            var projectsPath = Path.Combine(appDataRoot, "projects");
            var directoryNameFromDictionary = ResolveDirectoryNameFromDictionary(projectName);

            string result = Path.Combine(projectsPath, directoryNameFromDictionary);
            if (!string.IsNullOrWhiteSpace(directoryName))
            {
                result = Path.Combine(result, directoryName);
            }

            if (!string.IsNullOrWhiteSpace(scope))
            {
                result = Path.Combine(result, ScopeToScopeFolderName(scope));
            }

            Log.Debug($"Determined project directory '{result}'");

            // The directory is created on every call, so callers always get a folder that exists.
            _directoryService.Create(result);
            return result;
        }

        private string ResolveDirectoryNameFromDictionary(string fullName)
        {
            Argument.IsNotNull(() => fullName);

            var dictionary = GetDictionary();
            // The lock covers lookup, name choice and save, so two callers cannot give the same
            // new name to different projects.
            string dictionaryName;
            lock (dictionary)
            {
                if (dictionary.TryGetValue(fullName, out dictionaryName))
                {
                    // Found, use this name
                    return dictionaryName;
                }

                dictionaryName = ProjectToDirectoryName(fullName);
                if (string.IsNullOrEmpty(dictionaryName))
                {
                    // A project whose last path segment is empty is not recorded and resolves to
                    // the projects folder itself.
                    return string.Empty;
                }

                // Every stored name that starts with the base name, ignoring case as Windows folder
                // names do, contributes its numeric suffix, with 0 for no suffix or a non-number.
                // Example: existing "alpha" and "Alpha_2" give 0 and 2, so the new name is
                // "Alpha_3". Existing "AlphaBeta" alone gives suffix "Beta", which counts as 0, so
                // "Alpha_1" is used. With no matches the base name is used as it is.
                int[] existingSuffixes = dictionary.Values.Where(x => x.StartsWith(dictionaryName, StringComparison.OrdinalIgnoreCase)).Select(x => x.Substring(dictionaryName.Length).TrimStart('_')).Select(ParseSuffix).ToArray();
                int? index = null;
                if (existingSuffixes.Any())
                {
                    index = existingSuffixes.Max() + 1;
                }

                if (index != null)
                {
                    dictionaryName += string.Format("_{0}", index);
                }

                dictionary[fullName] = dictionaryName;

                // The whole file is rewritten each time a new project is added.
                SaveDictionary(dictionary);
            }

            return dictionaryName;
        }

        protected virtual string ScopeToScopeFolderName(string scope)
        {
            // Turns the scope text into a slug so it can be used as a folder name.
            return scope.GetSlug();
        }

        protected virtual string ProjectToDirectoryName(string fullName)
        {
            // Trailing separators are trimmed first, so "Work/Alpha/" yields "Alpha" rather than
            // an empty name.
            return Path.GetFileName(fullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
        }

        private int ParseSuffix(string suffix)
        {
            int res;
            if (string.IsNullOrEmpty(suffix) || !int.TryParse(suffix, out res))
            {
                return 0;
            }
            return res;
        }

        private void SaveDictionary(IDictionary<string, string> dictionary)
        {
            Argument.IsNotNull(() => dictionary);

            var root = new XElement(XNameDictionary);
            foreach (var kvp in dictionary)
            {
                var element = new XElement(XNameKeyValuePair,
                                           new XAttribute(XNameKey, kvp.Key),
                                           new XAttribute(XNameValue, kvp.Value));
                root.Add(element);
            }

            var dictionaryFilePath = GetDictionaryFilePath();
            var xDocument = new XDocument(
                new XDeclaration("1.0", "utf-8", "yes"),
                root);
            // Overwrites any existing file with the full current contents of the lookup.
            xDocument.Save(dictionaryFilePath);
        }

        private string GetDictionaryFilePath()
        {
            // This location comes from the app-data service, which is separate from the one that
            // provides the root for the settings folders.
            var result = Path.Combine(_appDataService.GetApplicationDataDirectory(ApplicationDataTarget.UserRoaming),
                "ProjectSettingsLocations.xml");
            return result;
        }

        private IDictionary<string, string> GetDictionary()
        {
            // Loaded once per instance, so changes made to the file by others after that are not
            // picked up.
            lock (_dictionaryLock)
            {
                if (_dictionary is null)
                {
                    _dictionary = LoadDictionary();
                }
                return _dictionary;
            }
        }

        private IDictionary<string, string> LoadDictionary()
        {
            var result = new Dictionary<string, string>();

            var dictionaryFilePath = GetDictionaryFilePath();
            if (!_fileService.Exists(dictionaryFilePath))
            {
                // A missing file, or one without a Dictionary root, gives an empty lookup. A file
                // that is not well-formed XML makes XDocument.Load throw to the caller.
                return result;
            }

            var document = XDocument.Load(dictionaryFilePath);
            var root = document.Element(XNameDictionary);
            if (root is null)
            {
                return result;
            }

            var elements = root.Elements(XNameKeyValuePair);
            foreach (var element in elements)
            {
                var key = element.Attribute(XNameKey);
                var value = element.Attribute(XNameValue);
                if (result.ContainsKey(key.Value))
                {
                    // With duplicate project keys, the last entry in the file wins.
                    Log.Warning($"Key '{key.Value}' already existed, will be overwritten using '{value.Value}'");
                }
                result[key.Value] = value.Value;
            }
            return result;
        }
    }
}
