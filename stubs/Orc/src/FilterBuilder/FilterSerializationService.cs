// Stand-in for Orc.FilterBuilder, written for this project; holds only the members the project calls.
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Catel;
using Catel.Logging;
using Catel.Runtime.Serialization.Xml;
using Orc.FileSystem;

namespace Orc.FilterBuilder
{
    /// <summary>
    /// Reads and writes filter schemes as an XML file (title, target type and group of each scheme).
    /// </summary>
    public class FilterSerializationService : IFilterSerializationService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(FilterSerializationService));

        protected readonly IDirectoryService _directoryService;
        protected readonly IFileService _fileService;

        /// <summary>
        /// This stub ignores the XML serializer it is given and keeps only the title, target type
        /// and group of each scheme, while Orc.FilterBuilder saves whole schemes, conditions
        /// included, through that serializer.
        /// </summary>
        public FilterSerializationService(IDirectoryService directoryService, IFileService fileService, IXmlSerializer xmlSerializer)
        {
            Argument.IsNotNull(nameof(directoryService), directoryService);
            Argument.IsNotNull(nameof(fileService), fileService);

            _directoryService = directoryService;
            _fileService = fileService;
        }

        public virtual Task<FilterSchemes> LoadFiltersAsync(string fileName)
        {
            var filterSchemes = new FilterSchemes();
            if (!_fileService.Exists(fileName))
            {
                return Task.FromResult(filterSchemes);
            }

            try
            {
                XDocument document;
                using (var stream = _fileService.OpenRead(fileName))
                {
                    document = XDocument.Load(stream);
                }

                foreach (var element in document.Root?.Elements("FilterScheme") ?? Enumerable.Empty<XElement>())
                {
                    var typeName = (string)element.Attribute("TargetType");
                    var targetType = string.IsNullOrEmpty(typeName) ? typeof(object) : Type.GetType(typeName, false) ?? typeof(object);
                    filterSchemes.Schemes.Add(new FilterScheme(targetType, (string)element.Attribute("Title"))
                    {
                        FilterGroup = (string)element.Attribute("FilterGroup")
                    });
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to load filter schemes from '{0}'", fileName);
            }

            return Task.FromResult(filterSchemes);
        }

        public virtual Task SaveFiltersAsync(string fileName, FilterSchemes filterSchemes)
        {
            Argument.IsNotNullOrWhitespace(nameof(fileName), fileName);
            Argument.IsNotNull(nameof(filterSchemes), filterSchemes);

            var root = new XElement("FilterSchemes");
            foreach (var scheme in filterSchemes.Schemes)
            {
                var element = new XElement("FilterScheme", new XAttribute("Title", scheme.Title ?? string.Empty),
                    new XAttribute("TargetType", scheme.TargetType?.AssemblyQualifiedName ?? string.Empty));
                if (scheme.FilterGroup is not null)
                {
                    element.Add(new XAttribute("FilterGroup", scheme.FilterGroup));
                }

                root.Add(element);
            }

            using (var stream = _fileService.Create(fileName))
            {
                new XDocument(root).Save(stream);
            }

            return Task.CompletedTask;
        }
    }
}
