// Stand-in for GongSolutions.Wpf.DragDrop's drop target adorners, written for this project; holds only the members the project calls.
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace GongSolutions.Wpf.DragDrop
{
    public static class DropTargetAdorners
    {
        public static Type Highlight => typeof(DropTargetHighlightAdorner);
    }

    /// <summary>
    /// Draws a frame around the drop target.
    /// </summary>
    public class DropTargetHighlightAdorner : Adorner
    {
        public DropTargetHighlightAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            IsHitTestVisible = false;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var pen = new Pen(SystemColors.HighlightBrush, 2);
            drawingContext.DrawRectangle(null, pen, new Rect(AdornedElement.RenderSize));
        }
    }
}
