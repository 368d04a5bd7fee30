// Stand-in for Orc.ProjectManagement, written for this project; holds only the members the project calls.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Orc.ProjectManagement
{
    public interface IProjectInitializer
    {
        Task<IEnumerable<string>> GetInitialLocationsAsync();
    }
}
