// Stand-in for Orc.Snapshots, written for this project; holds only the members the project calls.
// Every snapshot is one zip file in Directory: snapshot.xml (title, category, creation time and the
// names of the data parts) and one entry per data part.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Catel;
using Catel.IO;
using Catel.Logging;
using Catel.Services;
using Orc.FileSystem;

namespace Orc.Snapshots
{
    public class FileSystemSnapshotStorageService : ISnapshotStorageService
    {
        private const string Extension = ".snapshot";
        private const string InfoEntryName = "snapshot.xml";

        private static readonly ILog Log = LogManager.GetLogger(typeof(FileSystemSnapshotStorageService));

        private readonly IDirectoryService _directoryService;
        private readonly IFileService _fileService;

        public FileSystemSnapshotStorageService(IDirectoryService directoryService, IFileService fileService, IAppDataService appDataService)
        {
            Argument.IsNotNull(nameof(directoryService), directoryService);
            Argument.IsNotNull(nameof(fileService), fileService);
            Argument.IsNotNull(nameof(appDataService), appDataService);

            _directoryService = directoryService;
            _fileService = fileService;

            Directory = System.IO.Path.Combine(appDataService.GetApplicationDataDirectory(ApplicationDataTarget.UserRoaming), "snapshots");
        }

        public string Directory { get; set; }

        public virtual Task<IEnumerable<ISnapshot>> LoadSnapshotsAsync()
        {
            var snapshots = new List<ISnapshot>();

            var directory = Directory;
            if (string.IsNullOrWhiteSpace(directory) || !_directoryService.Exists(directory))
            {
                return Task.FromResult<IEnumerable<ISnapshot>>(snapshots);
            }

            foreach (var fileName in _directoryService.GetFiles(directory, "*" + Extension))
            {
                try
                {
                    snapshots.Add(LoadSnapshot(fileName));
                }
                catch (Exception ex) when (ex is IOException || ex is InvalidDataException || ex is System.Xml.XmlException || ex is FormatException)
                {
                    Log.Warning(ex, "Failed to load snapshot from '{0}'", fileName);
                }
            }

            return Task.FromResult<IEnumerable<ISnapshot>>(snapshots.OrderBy(x => x.Created).ToList());
        }

        public virtual Task SaveSnapshotsAsync(IEnumerable<ISnapshot> snapshots)
        {
            var directory = Directory;
            if (string.IsNullOrWhiteSpace(directory))
            {
                Log.Warning("No snapshots directory set, snapshots are not saved");
                return Task.CompletedTask;
            }

            _directoryService.Create(directory);

            var savedFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var snapshot in snapshots ?? Enumerable.Empty<ISnapshot>())
            {
                var fileName = GetFileName(directory, snapshot.Title, savedFiles);
                SaveSnapshot(fileName, snapshot);
                savedFiles.Add(fileName);
            }

            // Snapshots that were removed leave no file behind.
            foreach (var fileName in _directoryService.GetFiles(directory, "*" + Extension))
            {
                if (!savedFiles.Contains(System.IO.Path.GetFullPath(fileName)))
                {
                    _fileService.Delete(fileName);
                }
            }

            return Task.CompletedTask;
        }

        private ISnapshot LoadSnapshot(string fileName)
        {
            using (var stream = _fileService.OpenRead(fileName))
            using (var archive = new ZipArchive(stream, ZipArchiveMode.Read))
            {
                var infoEntry = archive.GetEntry(InfoEntryName) ?? throw new InvalidDataException($"'{fileName}' holds no {InfoEntryName}");

                XElement root;
                using (var infoStream = infoEntry.Open())
                {
                    root = XDocument.Load(infoStream).Root;
                }

                var snapshot = new Snapshot
                {
                    Title = (string)root.Element("Title"),
                    Category = (string)root.Element("Category"),
                    Created = DateTime.Parse((string)root.Element("Created"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
                };

                foreach (var dataElement in root.Elements("Data"))
                {
                    var entry = archive.GetEntry((string)dataElement.Attribute("Entry"));
                    using (var entryStream = entry.Open())
                    using (var memoryStream = new MemoryStream())
                    {
                        entryStream.CopyTo(memoryStream);
                        snapshot.SetData((string)dataElement.Attribute("Key"), memoryStream.ToArray());
                    }
                }

                return snapshot;
            }
        }

        private void SaveSnapshot(string fileName, ISnapshot snapshot)
        {
            var root = new XElement("Snapshot",
                new XElement("Title", snapshot.Title ?? string.Empty),
                new XElement("Created", snapshot.Created.ToString("o", CultureInfo.InvariantCulture)));
            if (snapshot.Category is not null)
            {
                root.Add(new XElement("Category", snapshot.Category));
            }

            using (var stream = _fileService.Create(fileName))
            using (var archive = new ZipArchive(stream, ZipArchiveMode.Create))
            {
                var index = 0;
                foreach (var key in snapshot.Keys)
                {
                    var entryName = $"data/{index++}";
                    root.Add(new XElement("Data", new XAttribute("Key", key), new XAttribute("Entry", entryName)));

                    using (var entryStream = archive.CreateEntry(entryName).Open())
                    {
                        var data = snapshot.GetData(key) ?? Array.Empty<byte>();
                        entryStream.Write(data, 0, data.Length);
                    }
                }

                using (var infoStream = archive.CreateEntry(InfoEntryName).Open())
                {
                    new XDocument(root).Save(infoStream);
                }
            }
        }

        private static string GetFileName(string directory, string title, HashSet<string> usedFileNames)
        {
            var baseName = string.IsNullOrWhiteSpace(title) ? "snapshot" : title.Trim();
            foreach (var invalidChar in System.IO.Path.GetInvalidFileNameChars().Concat(new[] { '\\', '/', ':' }))
            {
                baseName = baseName.Replace(invalidChar, '_');
            }

            var fileName = System.IO.Path.GetFullPath(System.IO.Path.Combine(directory, baseName + Extension));
            for (var i = 2; usedFileNames.Contains(fileName); i++)
            {
                fileName = System.IO.Path.GetFullPath(System.IO.Path.Combine(directory, $"{baseName} ({i}){Extension}"));
            }

            return fileName;
        }
    }
}
