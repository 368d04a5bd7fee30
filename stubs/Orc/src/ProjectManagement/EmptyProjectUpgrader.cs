// Stand-in for Orc.ProjectManagement, written for this project; holds only the members the project calls.
using System.Threading.Tasks;

namespace Orc.ProjectManagement
{
    public class EmptyProjectUpgrader : IProjectUpgrader
    {
        public Task<bool> RequiresUpgradeAsync(string location) => Task.FromResult(false);

        public Task<string> UpgradeAsync(string location) => Task.FromResult(location);
    }
}
