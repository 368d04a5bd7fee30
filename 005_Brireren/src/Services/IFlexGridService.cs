/*
 * Opens a directory or a file in FlexGrid and reports success as a bool, defaulting to the Stable
 * channel. The two file overloads differ only in the type of the column argument, so a call must
 * pass the column, by name or as a typed value, to select one.
 */
namespace Brireren.Services;

public interface IFlexGridService
{
    bool OpenDirectoryInFlexGrid(string directory, string tag = null, DeploymentChannel preferredDeploymentChannel = DeploymentChannel.Stable);
    bool OpenFileInFlexGrid(string fileName, int? row = null, int? column = null, string tag = null, DeploymentChannel preferredDeploymentChannel = DeploymentChannel.Stable);
    bool OpenFileInFlexGrid(string fileName, int? row = null, string columnName = null, string tag = null, DeploymentChannel preferredDeploymentChannel = DeploymentChannel.Stable);
}
