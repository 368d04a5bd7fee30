// Stand-in for Orc.WorkspaceManagement, written for this project; holds only the members the project calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Orc.WorkspaceManagement
{
    /// <summary>
    /// A named set of values; values read back are converted to the asked type (stored workspaces
    /// hold their values as invariant strings).
    /// </summary>
    public class Workspace : IWorkspace
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private string _title;
        private string _workspaceGroup;
        private object _scope;
        private bool _persist = true;
        private bool _canEdit = true;
        private bool _canDelete = true;
        private bool _isDefault;
        private bool _isSelected;
        private bool _isDirty;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title { get => _title; set => Set(ref _title, value); }

        public string FullTitle => string.IsNullOrWhiteSpace(WorkspaceGroup) ? Title : $"{WorkspaceGroup} / {Title}";

        public string WorkspaceGroup { get => _workspaceGroup; set => Set(ref _workspaceGroup, value); }

        public object Scope { get => _scope; set => Set(ref _scope, value); }

        public bool Persist { get => _persist; set => Set(ref _persist, value); }

        public bool CanEdit { get => _canEdit; set => Set(ref _canEdit, value); }

        public bool CanDelete { get => _canDelete; set => Set(ref _canDelete, value); }

        public bool IsDefault { get => _isDefault; set => Set(ref _isDefault, value); }

        public bool IsSelected { get => _isSelected; set => Set(ref _isSelected, value); }

        public bool IsDirty { get => _isDirty; set => Set(ref _isDirty, value); }

        public IEnumerable<string> GetKeys()
        {
            lock (_values)
            {
                return _values.Keys.ToList();
            }
        }

        public T GetWorkspaceValue<T>(string name, T defaultValue)
        {
            object value;
            lock (_values)
            {
                if (!_values.TryGetValue(name, out value) || value is null)
                {
                    return defaultValue;
                }
            }

            if (value is T typed)
            {
                return typed;
            }

            try
            {
                var targetType = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                if (targetType.IsEnum)
                {
                    return (T)Enum.Parse(targetType, value.ToString(), true);
                }

                return (T)Convert.ChangeType(value, targetType, CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is ArgumentException || ex is OverflowException)
            {
                return defaultValue;
            }
        }

        public void SetWorkspaceValue(string name, object value)
        {
            lock (_values)
            {
                _values[name] = value;
            }
        }

        public void ClearWorkspaceValues()
        {
            lock (_values)
            {
                _values.Clear();
            }
        }

        public override string ToString() => Title;

        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }

            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
