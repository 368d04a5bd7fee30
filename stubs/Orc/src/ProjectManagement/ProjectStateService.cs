// Stand-in for Orc.ProjectManagement, written for this project; holds only the members the project calls.
using System;
using System.Collections.Generic;

namespace Orc.ProjectManagement
{
    public class ProjectStateService : IProjectStateService
    {
        private readonly Dictionary<string, ProjectState> _states = new Dictionary<string, ProjectState>(StringComparer.OrdinalIgnoreCase);
        private readonly object _lock = new object();

        public bool IsRefreshingActiveProject { get; private set; }

        public ProjectState GetProjectState(IProject project) => GetProjectState(project?.Location);

        public ProjectState GetProjectState(string location)
        {
            lock (_lock)
            {
                if (location is null || !_states.TryGetValue(location, out var state))
                {
                    return new ProjectState { Location = location };
                }

                return state;
            }
        }

        public void UpdateProjectState(ProjectState state)
        {
            if (state?.Location is null)
            {
                return;
            }

            lock (_lock)
            {
                _states[state.Location] = state;
            }
        }

        public void SetIsRefreshingActiveProject(bool value) => IsRefreshingActiveProject = value;
    }
}
