// Stand-in for Orc.ProjectManagement, written for this project; holds only the members the project calls.
using System.Collections.Generic;
using System.Linq;

namespace Orc.ProjectManagement
{
    public class ProjectActivationHistoryService : IProjectActivationHistoryService
    {
        private readonly List<IProject> _history = new List<IProject>();
        private readonly object _lock = new object();

        public void Remember(IProject project)
        {
            if (project is null)
            {
                return;
            }

            lock (_lock)
            {
                _history.Remove(project);
                _history.Add(project);
            }
        }

        public void Forget(IProject project)
        {
            lock (_lock)
            {
                _history.Remove(project);
            }
        }

        public IProject GetLastActiveProject()
        {
            lock (_lock)
            {
                return _history.LastOrDefault();
            }
        }

        public IEnumerable<IProject> GetActivationHistory()
        {
            lock (_lock)
            {
                return _history.AsEnumerable().Reverse().ToList();
            }
        }
    }
}
