// Stand-in for Orc.ProjectManagement, written for this project; holds only the members the project calls.
using System.Collections.Generic;

namespace Orc.ProjectManagement
{
    public interface IProjectActivationHistoryService
    {
        void Remember(IProject project);

        void Forget(IProject project);

        IProject GetLastActiveProject();

        IEnumerable<IProject> GetActivationHistory();
    }
}
