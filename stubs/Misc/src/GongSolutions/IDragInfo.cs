// Stand-in for GongSolutions.Wpf.DragDrop's drag information, written for this project; holds only the members the project calls.
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    public interface IDragInfo
    {
        UIElement VisualSource { get; }

        object Data { get; set; }

        DragDropEffects Effects { get; set; }
    }
}
