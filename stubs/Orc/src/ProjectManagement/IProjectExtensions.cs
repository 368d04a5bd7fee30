// Stand-in for Orc.ProjectManagement, written for this project; holds only the members the project calls.
using Catel.IoC;

namespace Orc.ProjectManagement
{
    public static class IProjectExtensions
    {
        public static bool IsRefreshingAndActivating(this IProject project)
        {
            if (project is null)
            {
                return false;
            }

            var state = ServiceLocator.Default.ResolveType<IProjectStateService>().GetProjectState(project);
            return state.IsRefreshing && state.IsActivating;
        }
    }
}
