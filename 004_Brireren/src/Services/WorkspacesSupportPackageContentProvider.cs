/*
 * Declares workspaces.zip as a support package artifact with the fixed, non-localized title
 * Workspaces.
 */
namespace Brireren.Services
{
    using System.Collections.Generic;
    using Orc.SupportPackage;

    public class WorkspacesSupportPackageContentProvider : ISupportPackageContentProvider
    {
        #region Methods
        public IEnumerable<SupportPackageFileSystemArtifact> GetSupportPackageFileSystemArtifacts()
        {
            yield return new SupportPackageFileNamePattern("Workspaces", new[] { "workspaces.zip" }, true);
        }
        #endregion
    }
}
