// Stand-in for Catel's ISelectDirectoryService (Catel.Services), written for this project; holds only the members the project calls.
using System.Threading.Tasks;

namespace Catel.Services
{
    public interface ISelectDirectoryService
    {
        Task<DetermineDirectoryResult> DetermineDirectoryAsync(DetermineDirectoryContext context);
    }
}
