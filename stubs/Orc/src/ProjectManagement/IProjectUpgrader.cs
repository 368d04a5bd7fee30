// Stand-in for Orc.ProjectManagement, written for this project; holds only the members the project calls.
using System.Threading.Tasks;

namespace Orc.ProjectManagement
{
    public interface IProjectUpgrader
    {
        Task<bool> RequiresUpgradeAsync(string location);

        Task<string> UpgradeAsync(string location);
    }
}
