// Stand-in for Catel's CollapsingVisibilityConverterBase (Catel.MVVM.Converters), written for this project; holds only the members the project calls.
using System.Windows;

namespace Catel.MVVM.Converters
{
    public abstract class CollapsingVisibilityConverterBase : VisibilityConverterBase
    {
        protected CollapsingVisibilityConverterBase()
            : base(Visibility.Collapsed)
        {
        }
    }
}
