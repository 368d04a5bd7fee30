// Stand-in for Orc.SupportPackage, written for this project; holds only the members the project calls.
namespace Orc.SupportPackage
{
    public interface ISupportPackageContext
    {
        /// <summary>
        /// The full path of a file with the given relative name in the package being built.
        /// </summary>
        string GetFile(string relativeFilePath);
    }
}
