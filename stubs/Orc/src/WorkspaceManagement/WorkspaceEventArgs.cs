// Stand-in for Orc.WorkspaceManagement, written for this project; holds only the members the project calls.
using System;
using System.ComponentModel;

namespace Orc.WorkspaceManagement
{
    public class WorkspaceEventArgs : EventArgs
    {
        public WorkspaceEventArgs(IWorkspace workspace)
        {
            Workspace = workspace;
        }

        public IWorkspace Workspace { get; }
    }

    public class WorkspaceUpdatedEventArgs : EventArgs
    {
        public WorkspaceUpdatedEventArgs(IWorkspace oldWorkspace, IWorkspace newWorkspace, bool isRefresh = false)
        {
            OldWorkspace = oldWorkspace;
            NewWorkspace = newWorkspace;
            IsRefresh = isRefresh;
        }

        public IWorkspace OldWorkspace { get; }

        public IWorkspace NewWorkspace { get; }

        public bool IsRefresh { get; }
    }

    public class WorkspaceUpdatingEventArgs : CancelEventArgs
    {
        public WorkspaceUpdatingEventArgs(IWorkspace oldWorkspace, IWorkspace newWorkspace, bool isRefresh = false)
        {
            OldWorkspace = oldWorkspace;
            NewWorkspace = newWorkspace;
            IsRefresh = isRefresh;
        }

        public IWorkspace OldWorkspace { get; }

        public IWorkspace NewWorkspace { get; }

        public bool IsRefresh { get; }
    }
}
