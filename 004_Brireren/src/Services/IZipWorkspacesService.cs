/*
 * Exports workspaces and filters to a zip package, and reads a package's contents or imports it.
 */
namespace Brireren.Services
{
    using System.Threading.Tasks;

    public interface IZipWorkspacesService
    {
        Task ExportAsync(string packageFileName, WorkspaceSerializationInfo info);
        Task<WorkspaceSerializationInfo> ImportMetadataAsync(string packageFileName);
        Task ImportAsync(string packageFileName, WorkspaceSerializationInfo info);
    }
}
