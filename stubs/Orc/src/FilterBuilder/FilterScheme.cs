// Stand-in for Orc.FilterBuilder, written for this project; holds only the members the project calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Orc.FilterBuilder
{
    /// <summary>
    /// Unlike the Orc.FilterBuilder scheme, which holds a tree of filter conditions and checks
    /// items against it, this stub holds no conditions at all.
    /// </summary>
    public class FilterScheme : INotifyPropertyChanged
    {
        private string _title;
        private object _scope;
        private bool _isSelected;
        private string _filterGroup;
        private bool _canEdit = true;
        private bool _canDelete = true;

        public FilterScheme(Type targetType)
            : this(targetType, string.Empty)
        {
        }

        public FilterScheme(Type targetType, string title)
        {
            TargetType = targetType;
            _title = title;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Type TargetType { get; set; }

        public string Title { get => _title; set => Set(ref _title, value); }

        public object Scope { get => _scope; set => Set(ref _scope, value); }

        public bool IsSelected { get => _isSelected; set => Set(ref _isSelected, value); }

        public string FilterGroup { get => _filterGroup; set => Set(ref _filterGroup, value); }

        public bool CanEdit { get => _canEdit; set => Set(ref _canEdit, value); }

        public bool CanDelete { get => _canDelete; set => Set(ref _canDelete, value); }

        /// <summary>
        /// A scheme that cannot be edited is read-only.
        /// </summary>
        public bool IsReadOnly => !CanEdit;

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
