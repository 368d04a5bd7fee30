// Stand-in for Catel's ModelAttribute (Catel.MVVM), written for this project; holds only the members the project calls.
// Marks a view model property as the model that [ViewModelToModel] properties map to.
using System;

namespace Catel.MVVM
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ModelAttribute : Attribute
    {
        public bool SupportIEditableObject { get; set; } = true;
    }
}
