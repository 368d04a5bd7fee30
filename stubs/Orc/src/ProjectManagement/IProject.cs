// Stand-in for Orc.ProjectManagement, written for this project; holds only the members the project calls.
namespace Orc.ProjectManagement
{
    public interface IProject
    {
        string Location { get; }

        string Title { get; }

        bool IsDirty { get; }
    }
}
