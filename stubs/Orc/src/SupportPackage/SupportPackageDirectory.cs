// Stand-in for Orc.SupportPackage, written for this project; holds only the members the project calls.
// A folder whose files are added to the support package.
namespace Orc.SupportPackage
{
    public class SupportPackageDirectory : SupportPackageFileSystemArtifact
    {
        public SupportPackageDirectory(string title, string directoryName, bool includeInSupportPackage)
            : base(title, includeInSupportPackage)
        {
            DirectoryName = directoryName;
        }

        public string DirectoryName { get; }
    }
}
