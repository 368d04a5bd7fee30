// Stand-in for GongSolutions.Wpf.DragDrop's drop information, written for this project; holds only the members the project calls.
using System;
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    public interface IDropInfo
    {
        object Data { get; }

        IDragInfo DragInfo { get; }

        UIElement VisualTarget { get; }

        DragDropEffects Effects { get; set; }

        Type DropTargetAdorner { get; set; }
    }
}
