// Stand-in for Catel's ModelAttribute (Catel.MVVM), written for this project; holds only the members the project calls.
using System;

namespace Catel.MVVM
{
    /// <summary>
    /// Marks a view model property as a model that properties with <see cref="ViewModelToModelAttribute"/> map onto.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ModelAttribute : Attribute
    {
        public bool SupportIEditableObject { get; set; } = true;
    }
}
