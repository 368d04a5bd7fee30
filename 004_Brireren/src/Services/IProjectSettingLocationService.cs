/*
 * Resolves a file-specific data directory per project, optionally by directory and scope;
 * per-project separation can be switched.
 */
namespace Brireren.Services
{
    public interface IProjectSettingLocationService
    {
        string? GetFileSpecificDataDirectory(string projectName, string? directoryName = null, string? scope = null);

        bool SeparatePerProject { get; set; }
    }
}
