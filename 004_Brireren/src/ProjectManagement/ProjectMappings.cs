/*
 * Rewrites paths through a project's file and directory mappings. Each path is first normalized to
 * forward slashes, and every "./" is expanded to the root directory. Directory mappings are
 * applied before file mappings, each in list order, so later mappings see the output of earlier
 * ones. The result uses backslashes. Mappings can be added to the public list or loaded from XML,
 * where element order sets the order of application.
 */
namespace Brireren.ProjectManagement
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;
    using Catel;
    using Catel.IO;
    using Catel.Logging;

    public class ProjectMappings
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(ProjectMappings));
        #endregion

        #region Constructors
        public ProjectMappings(ProjectSettings projectSettings)
        {
            Argument.IsNotNull("projectSettings", projectSettings);

            ProjectSettings = projectSettings;

            Mappings = new List<IMapping>();
        }
        #endregion

        #region Properties
        public ProjectSettings ProjectSettings { get; private set; }

        public List<IMapping> Mappings { get; private set; }
        #endregion

        #region Methods
        /// <summary>
        /// Uses the project directory from the settings as the root.
        /// </summary>
        public virtual string Resolve(string item)
        {
            return Resolve(ProjectSettings.ProjectDirectory, item);
        }

        /// <summary>
        /// Worked example: root C:\proj, item ./data/a.txt, and a directory mapping from ./data to
        /// ./shared. After normalizing, the item is C:/proj/data/a.txt, From is C:/proj/data/ and
        /// To is C:/proj/shared/. The replacement gives C:/proj/shared/a.txt, and the final step
        /// returns C:\proj\shared\a.txt.
        /// </summary>
        public virtual string Resolve(string rootDirectory, string item)
        {
            // The trailing slash makes the expansion of "./x" come out as root followed by x, with
            // no separator lost.
            rootDirectory = Path.AppendTrailingSlash(rootDirectory);

            var newItem = NormalizePathSeparators(item, rootDirectory);

            foreach (DirectoryMapping mapping in Mappings.Where(x => x is DirectoryMapping))
            {
                // Giving From a trailing slash keeps a mapping for data from matching a path
                // through database.
                var from = NormalizePathSeparators(Path.AppendTrailingSlash(mapping.From), rootDirectory);
                var to = NormalizePathSeparators(Path.AppendTrailingSlash(mapping.To), rootDirectory);

                // Only the first case-insensitive occurrence is replaced, and it may sit anywhere
                // in the path, not only at its start.
                var index = newItem.IndexOfIgnoreCase(from);
                if (index >= 0)
                {
                    newItem = newItem.Remove(index, from.Length);
                    newItem = newItem.Insert(index, to);
                }
            }

            foreach (FileMapping mapping in Mappings.Where(x => x is FileMapping))
            {
                // File mappings get no trailing slash, so they can match a whole file path or any
                // part of one.
                var from = NormalizePathSeparators(mapping.From, rootDirectory);
                var to = NormalizePathSeparators(mapping.To, rootDirectory);

                var index = newItem.IndexOfIgnoreCase(from);
                if (index >= 0)
                {
                    newItem = newItem.Remove(index, from.Length);
                    newItem = newItem.Insert(index, to);
                }
            }

            // All forward slashes are turned into backslashes for the returned path.
            newItem = NormalizePathSeparators(newItem, rootDirectory, "\\");

            Log.Debug($"Transformed '{item}' => '{newItem}'");

            return newItem;
        }

        /// <summary>
        /// Null, empty or whitespace input is returned unchanged. Otherwise backslashes become
        /// forward slashes, and every "./" at the start or after a slash (not the one inside "../")
        /// is replaced by the root. Finally every forward slash becomes pathSeparator, so with the
        /// default the result uses forward slashes throughout.
        /// </summary>
        protected virtual string NormalizePathSeparators(string value, string rootDirectory, string pathSeparator = "/")
        {
            if (!string.IsNullOrWhiteSpace(value))
            {
                value = value.Replace("\\", "/");
                rootDirectory = rootDirectory.Replace("\\", "/");

                value = Regex.Replace(value, "(?<![^/])\\./", _ => rootDirectory);
                value = value.Replace("/", pathSeparator);
            }

            return value;
        }

        /// <summary>
        /// Child elements named filemapping or directorymapping, in any case, become mappings in
        /// document order. All other elements are ignored.
        /// </summary>
        public static ProjectMappings LoadFromXml(XElement element, ProjectSettings projectSettings)
        {
            Argument.IsNotNull("element", element);

            var mappings = new ProjectMappings(projectSettings);

            foreach (var node in element.Elements())
            {
                var elementName = node.Name.LocalName;

                if (elementName.EqualsIgnoreCase("filemapping"))
                {
                    var fileMapping = FileMapping.LoadFromXml(node);
                    if (fileMapping is not null)
                    {
                        mappings.Mappings.Add(fileMapping);
                    }
                }
                else if (elementName.EqualsIgnoreCase("directorymapping"))
                {
                    var directoryMapping = DirectoryMapping.LoadFromXml(node);
                    if (directoryMapping is not null)
                    {
                        mappings.Mappings.Add(directoryMapping);
                    }
                }
            }

            return mappings;
        }
        #endregion
    }
}
