// Stand-in for Orc.ProjectManagement, written for this project; holds only the members the project calls.
namespace Orc.ProjectManagement
{
    public class ProjectState
    {
        public string Location { get; set; }

        public bool IsLoading { get; set; }

        public bool IsSaving { get; set; }

        public bool IsRefreshing { get; set; }

        public bool IsClosing { get; set; }

        public bool IsActivating { get; set; }
    }
}
