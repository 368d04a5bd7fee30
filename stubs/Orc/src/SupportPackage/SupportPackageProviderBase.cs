// Stand-in for Orc.SupportPackage, written for this project; holds only the members the project calls.
using System.Threading.Tasks;

namespace Orc.SupportPackage
{
    public abstract class SupportPackageProviderBase : ISupportPackageProvider
    {
        public abstract Task ProvideAsync(ISupportPackageContext supportPackageContext);
    }
}
