// Stand-in for Orc.WorkspaceManagement, written for this project; holds only the members the project calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Catel;
using Catel.Logging;
using Catel.Runtime.Serialization;
using Catel.Runtime.Serialization.Xml;
using Orc.FileSystem;

namespace Orc.WorkspaceManagement
{
    /// <summary>
    /// Stores every persisted workspace as one XML file (named after its title) in a folder.
    /// </summary>
    public class WorkspacesStorageService : IWorkspacesStorageService
    {
        private const string RootName = "Workspace";

        private static readonly ILog Log = LogManager.GetLogger(typeof(WorkspacesStorageService));

        private readonly IFileService _fileService;
        protected readonly IDirectoryService _directoryService;

        /// <summary>
        /// The serialization manager and XML serializer are neither null-checked nor kept in this
        /// stub, which reads and writes the XML itself with LINQ to XML, whereas the library's
        /// storage service uses those two arguments to serialize its workspaces.
        /// </summary>
        public WorkspacesStorageService(ISerializationManager serializationManager, IXmlSerializer xmlSerializer, IFileService fileService, IDirectoryService directoryService)
        {
            Argument.IsNotNull(nameof(fileService), fileService);
            Argument.IsNotNull(nameof(directoryService), directoryService);

            _fileService = fileService;
            _directoryService = directoryService;
        }

        public virtual Task<IEnumerable<IWorkspace>> LoadWorkspacesAsync(string path)
        {
            var workspaces = new List<IWorkspace>();
            if (!_directoryService.Exists(path))
            {
                return Task.FromResult<IEnumerable<IWorkspace>>(workspaces);
            }

            foreach (var file in _directoryService.GetFiles(path, "*.xml"))
            {
                var workspace = LoadWorkspace(file);
                if (workspace is not null)
                {
                    workspaces.Add(workspace);
                }
            }

            return Task.FromResult<IEnumerable<IWorkspace>>(workspaces);
        }

        public virtual Task SaveWorkspacesAsync(string path, IEnumerable<IWorkspace> workspaces)
        {
            Argument.IsNotNullOrWhitespace(nameof(path), path);

            _directoryService.Create(path);

            var savedFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var workspace in workspaces.Where(x => x.Persist))
            {
                var fileName = Path.Combine(path, GetFileName(workspace.Title));
                SaveWorkspace(fileName, workspace);
                savedFiles.Add(Path.GetFullPath(fileName));
            }

            // Workspaces that were removed leave no file behind.
            foreach (var file in _directoryService.GetFiles(path, "*.xml"))
            {
                if (!savedFiles.Contains(Path.GetFullPath(file)) && LoadWorkspace(file) is not null)
                {
                    _fileService.Delete(file);
                }
            }

            return Task.CompletedTask;
        }

        protected virtual IWorkspace LoadWorkspace(string fileName)
        {
            try
            {
                XDocument document;
                using (var stream = _fileService.OpenRead(fileName))
                {
                    document = XDocument.Load(stream);
                }

                var root = document.Root;
                if (root is null || root.Name.LocalName != RootName)
                {
                    return null;
                }

                var workspace = new Workspace
                {
                    Title = (string)root.Attribute("Title") ?? Path.GetFileNameWithoutExtension(fileName),
                    WorkspaceGroup = (string)root.Attribute("WorkspaceGroup"),
                    CanEdit = (bool?)root.Attribute("CanEdit") ?? true,
                    CanDelete = (bool?)root.Attribute("CanDelete") ?? true,
                    IsDefault = (bool?)root.Attribute("IsDefault") ?? false
                };

                foreach (var value in root.Elements("Value"))
                {
                    workspace.SetWorkspaceValue((string)value.Attribute("Key"), value.Value);
                }

                return workspace;
            }
            catch (Exception ex)
            {
                Log.Warning(ex, "Failed to load workspace from '{0}'", fileName);
                return null;
            }
        }

        protected virtual void SaveWorkspace(string fileName, IWorkspace workspace)
        {
            var root = new XElement(RootName,
                new XAttribute("Title", workspace.Title ?? string.Empty),
                new XAttribute("CanEdit", workspace.CanEdit),
                new XAttribute("CanDelete", workspace.CanDelete),
                new XAttribute("IsDefault", workspace.IsDefault));
            if (!string.IsNullOrEmpty(workspace.WorkspaceGroup))
            {
                root.Add(new XAttribute("WorkspaceGroup", workspace.WorkspaceGroup));
            }

            foreach (var key in workspace.GetKeys())
            {
                var value = workspace.GetWorkspaceValue<object>(key, null);
                if (value is not null)
                {
                    root.Add(new XElement("Value", new XAttribute("Key", key), Convert.ToString(value, CultureInfo.InvariantCulture)));
                }
            }

            using (var stream = _fileService.Create(fileName))
            {
                new XDocument(root).Save(stream);
            }
        }

        private static string GetFileName(string title)
        {
            var name = string.IsNullOrWhiteSpace(title) ? "Workspace" : title;
            foreach (var invalid in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(invalid, '_');
            }

            return name + ".xml";
        }
    }
}
