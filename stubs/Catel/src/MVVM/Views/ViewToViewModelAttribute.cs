// Stand-in for Catel's ViewToViewModelAttribute (Catel.MVVM.Views), written for this project; holds only the members the project calls.
// Maps a dependency property of a view to the view model property of the same (or the given) name.
using System;

namespace Catel.MVVM.Views
{
    public enum ViewToViewModelMappingType
    {
        TwoWayViewWins,
        TwoWayViewModelWins,
        ViewToViewModel,
        ViewModelToView
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ViewToViewModelAttribute : Attribute
    {
        public ViewToViewModelAttribute(string viewModelPropertyName = "")
        {
            ViewModelPropertyName = viewModelPropertyName;
        }

        public string ViewModelPropertyName { get; }

        public ViewToViewModelMappingType MappingType { get; set; } = ViewToViewModelMappingType.TwoWayViewWins;
    }
}
