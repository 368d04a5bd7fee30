// Stand-in for Orc.WorkspaceManagement, written for this project; holds only the members the project calls.
using System.Collections.Generic;
using System.ComponentModel;

namespace Orc.WorkspaceManagement
{
    public interface IWorkspace : INotifyPropertyChanged
    {
        string Title { get; set; }

        string FullTitle { get; }

        string WorkspaceGroup { get; set; }

        object Scope { get; set; }

        bool Persist { get; set; }

        bool CanEdit { get; set; }

        bool CanDelete { get; set; }

        bool IsDefault { get; set; }

        bool IsSelected { get; set; }

        bool IsDirty { get; set; }

        IEnumerable<string> GetKeys();

        T GetWorkspaceValue<T>(string name, T defaultValue);

        void SetWorkspaceValue(string name, object value);

        void ClearWorkspaceValues();
    }
}
