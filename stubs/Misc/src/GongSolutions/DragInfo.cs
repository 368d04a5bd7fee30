// Stand-in for GongSolutions.Wpf.DragDrop's drag information, written for this project; holds only the members the project calls.
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// A drag that the left mouse button started on a drag source: the source element, the data context of the element
    /// under the mouse as the first data (a drag handler may replace it) and the effects the handler allows.
    /// </summary>
    public class DragInfo : IDragInfo
    {
        public DragInfo(UIElement visualSource, Point dragStartPosition, object data)
        {
            VisualSource = visualSource;
            DragStartPosition = dragStartPosition;
            Data = data;
            Effects = DragDropEffects.None;
        }

        public UIElement VisualSource { get; }

        public Point DragStartPosition { get; }

        public object Data { get; set; }

        public DragDropEffects Effects { get; set; }
    }
}
