// Stand-in for Catel's LanguageBinding markup extension (Catel.Windows.Markup), written for this project; holds only the
// members the project calls. Gives the string that the language service finds for the resource name.
using System;
using System.Windows.Markup;

namespace Catel.Windows.Markup
{
    public class LanguageBinding : MarkupExtension
    {
        public LanguageBinding()
        {
        }

        public LanguageBinding(string resourceName)
        {
            ResourceName = resourceName;
        }

        [ConstructorArgument("resourceName")]
        public string ResourceName { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider) => LanguageHelper.GetString(ResourceName);
    }
}
