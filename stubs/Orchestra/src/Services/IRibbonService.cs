// Stand-in for Orchestra's ribbon service, written for this project; holds only the members the project calls.
using System.Windows;

namespace Orchestra.Services
{
    public interface IRibbonService
    {
        FrameworkElement GetRibbon();

        FrameworkElement GetMainView();

        FrameworkElement GetStatusBar();
    }
}
