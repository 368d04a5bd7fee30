// Stand-in for Orc.SupportPackage, written for this project; holds only the members the project calls.
using System.Collections.Generic;

namespace Orc.SupportPackage
{
    /// <summary>
    /// Names the parts of a support package the user may include or leave out.
    /// </summary>
    public interface ISupportPackageContentProvider
    {
        IEnumerable<SupportPackageFileSystemArtifact> GetSupportPackageFileSystemArtifacts();
    }
}
