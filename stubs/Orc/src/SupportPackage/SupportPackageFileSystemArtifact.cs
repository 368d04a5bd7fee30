// Stand-in for Orc.SupportPackage, written for this project; holds only the members the project calls.
namespace Orc.SupportPackage
{
    public abstract class SupportPackageFileSystemArtifact
    {
        protected SupportPackageFileSystemArtifact(string title, bool includeInSupportPackage)
        {
            Title = title;
            IncludeInSupportPackage = includeInSupportPackage;
        }

        public string Title { get; }

        public bool IncludeInSupportPackage { get; set; }

        public override string ToString() => Title;
    }
}
