// Stand-in for Catel's ViewModelToModelAttribute (Catel.MVVM), written for this project; holds only the members the project calls.
// Maps a view model property to the property of the same (or the given) name on a model property; with no model name
// the view model's single [Model] property is used.
using System;

namespace Catel.MVVM
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ViewModelToModelAttribute : Attribute
    {
        public ViewModelToModelAttribute(string model = "", string property = "")
        {
            Model = model;
            Property = property;
        }

        public string Model { get; }

        public string Property { get; }
    }
}
