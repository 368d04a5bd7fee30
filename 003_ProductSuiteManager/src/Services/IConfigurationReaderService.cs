/*
 * Reads configuration values and the configuration path for a release channel. The default value
 * is null unless one is passed.
 */
namespace ProductSuiteManager.Services
{
    public interface IConfigurationReaderService
    {
        string GetConfigurationValue(ReleaseChannel releaseChannel, string key, string defaultValue = null);

        string GetConfigurationPath(ReleaseChannel releaseChannel);
    }
}
