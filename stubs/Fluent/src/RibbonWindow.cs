// Stand-in for Fluent.Ribbon's ribbon window, written for this project; holds only the members the project calls.
using System.Windows;

namespace Fluent
{
    public class RibbonWindow : Window
    {
    }
}
