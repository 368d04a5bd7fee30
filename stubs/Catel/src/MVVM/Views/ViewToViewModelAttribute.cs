// Stand-in for Catel's ViewToViewModelAttribute (Catel.MVVM.Views), written for this project; holds only the members the project calls.
using System;

namespace Catel.MVVM.Views
{
    /// <summary>
    /// Maps a dependency property of a view onto the view model property of the given name.
    /// </summary>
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
