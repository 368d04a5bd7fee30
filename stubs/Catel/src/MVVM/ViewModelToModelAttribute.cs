// Stand-in for Catel's ViewModelToModelAttribute (Catel.MVVM), written for this project; holds only the members the project calls.
using System;

namespace Catel.MVVM
{
    /// <summary>
    /// Maps a view model property onto the property of the same (or the given) name of a model property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ViewModelToModelAttribute : Attribute
    {
        public ViewModelToModelAttribute(string model, string property = "")
        {
            Model = model;
            Property = property;
        }

        public string Model { get; }

        public string Property { get; }
    }
}
