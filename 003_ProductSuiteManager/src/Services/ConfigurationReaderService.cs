/*
 * Reads single settings from a release channel's XML configuration file and returns null whenever
 * the file or the requested element is absent.
 */
namespace ProductSuiteManager.Services
{
    using System.Xml.Linq;
    using System.Xml.XPath;
    using Catel;
    using Orc.FileSystem;

    public class ConfigurationReaderService : IConfigurationReaderService
    {
        private readonly IFileService _fileService;

        public ConfigurationReaderService(IFileService fileService)
        {
            Argument.IsNotNull(() => fileService);

            _fileService = fileService;
        }

        public string GetConfigurationPath(ReleaseChannel releaseChannel)
        {
            Argument.IsNotNull(() => releaseChannel);

            return releaseChannel.ConfigurationFileName;
        }

        public string GetConfigurationValue(ReleaseChannel releaseChannel, string key, string defaultValue = null)
        {
            Argument.IsNotNull(() => releaseChannel);

            var configurationPath = GetConfigurationPath(releaseChannel);
            if (!_fileService.Exists(configurationPath))
            {
                return null;
            }

            // The file is loaded again on every call, so each lookup sees the file's current
            // contents; malformed XML makes the load throw an exception.
            var document = XDocument.Load(configurationPath);

            // The key is used as a single element name under a DynamicConfiguration element
            // anywhere in the document, so a dotted key such as AutomaticUpdates.Channels.beta
            // must appear literally as that element's name.
            var path = $"//DynamicConfiguration/{key}";
            var valueElement = document.XPathSelectElement(path);
            if (valueElement is null)
            {
                return null;
            }

            return valueElement.Value;
        }
    }
}
