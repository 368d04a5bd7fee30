// Stand-in for Orc.SupportPackage, written for this project; holds only the members the project calls.
using System.Threading.Tasks;

namespace Orc.SupportPackage
{
    /// <summary>
    /// Writes files into a support package; every class implementing it is found in the loaded assemblies.
    /// </summary>
    public interface ISupportPackageProvider
    {
        Task ProvideAsync(ISupportPackageContext supportPackageContext);
    }
}
