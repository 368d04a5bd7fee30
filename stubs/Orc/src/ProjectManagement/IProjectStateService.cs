// Stand-in for Orc.ProjectManagement, written for this project; holds only the members the project calls.
namespace Orc.ProjectManagement
{
    public interface IProjectStateService
    {
        bool IsRefreshingActiveProject { get; }

        ProjectState GetProjectState(IProject project);

        ProjectState GetProjectState(string location);

        void UpdateProjectState(ProjectState state);

        void SetIsRefreshingActiveProject(bool value);
    }
}
