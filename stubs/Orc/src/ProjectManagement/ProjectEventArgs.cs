// Stand-in for Orc.ProjectManagement, written for this project; holds only the members the project calls.
using System;
using System.ComponentModel;
using Catel.Data;

namespace Orc.ProjectManagement
{
    public class ProjectEventArgs : EventArgs
    {
        public ProjectEventArgs(IProject project)
        {
            Project = project;
        }

        public IProject Project { get; }
    }

    public class ProjectCancelEventArgs : CancelEventArgs
    {
        public ProjectCancelEventArgs(string location)
        {
            Location = location;
        }

        public ProjectCancelEventArgs(IProject project)
            : this(project?.Location)
        {
            Project = project;
        }

        public string Location { get; }

        public IProject Project { get; }
    }

    public class ProjectErrorEventArgs : ProjectEventArgs
    {
        public ProjectErrorEventArgs(IProject project, Exception exception = null, IValidationContext validationContext = null)
            : base(project)
        {
            Exception = exception;
            ValidationContext = validationContext;
        }

        public Exception Exception { get; }

        public IValidationContext ValidationContext { get; }
    }

    public class ProjectLocationEventArgs : EventArgs
    {
        public ProjectLocationEventArgs(string location, Exception exception = null, IValidationContext validationContext = null)
        {
            Location = location;
            Exception = exception;
            ValidationContext = validationContext;
        }

        public string Location { get; }

        public Exception Exception { get; }

        public IValidationContext ValidationContext { get; }
    }

    public class ProjectUpdatedEventArgs : EventArgs
    {
        public ProjectUpdatedEventArgs(IProject oldProject, IProject newProject, bool isRefresh = false)
        {
            OldProject = oldProject;
            NewProject = newProject;
            IsRefresh = isRefresh;
        }

        public IProject OldProject { get; }

        public IProject NewProject { get; }

        public bool IsRefresh { get; }
    }

    public class ProjectUpdatingCancelEventArgs : CancelEventArgs
    {
        public ProjectUpdatingCancelEventArgs(IProject oldProject, IProject newProject, bool isRefresh = false)
        {
            OldProject = oldProject;
            NewProject = newProject;
            IsRefresh = isRefresh;
        }

        public IProject OldProject { get; }

        public IProject NewProject { get; }

        public bool IsRefresh { get; }
    }
}
