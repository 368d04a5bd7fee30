// Stand-in for Orc.ProjectManagement, written for this project; holds only the members the project calls.
namespace Orc.ProjectManagement
{
    public class ProjectRefresherSelector : IProjectRefresherSelector
    {
        public IProjectRefresher GetProjectRefresher(string location) => string.IsNullOrWhiteSpace(location) ? null : new FileProjectRefresher(location);
    }
}
