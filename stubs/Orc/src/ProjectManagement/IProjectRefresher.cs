// Stand-in for Orc.ProjectManagement, written for this project; holds only the members the project calls.
using System;

namespace Orc.ProjectManagement
{
    public interface IProjectRefresher
    {
        string Location { get; }

        bool IsSubscribed { get; }

        event EventHandler<ProjectLocationEventArgs> Updated;

        void Subscribe();

        void Unsubscribe();
    }
}
