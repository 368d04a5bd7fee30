// Stand-in for GongSolutions.Wpf.DragDrop's drop information, written for this project; holds only the members the project calls.
using System;
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// A drag over or a drop on a drop target. The data is the drag's own data when the drag came from a drag source
    /// of this library, else the first format the dragged data object holds. Effects and adorner start empty: the drop
    /// handler sets them to accept.
    /// </summary>
    public class DropInfo : IDropInfo
    {
        public DropInfo(UIElement visualTarget, IDataObject dataObject)
        {
            VisualTarget = visualTarget;
            Effects = DragDropEffects.None;

            if (dataObject is not null && dataObject.GetDataPresent(DragDrop.DataFormat))
            {
                DragInfo = dataObject.GetData(DragDrop.DataFormat) as IDragInfo;
                Data = DragInfo?.Data;
            }
            else if (dataObject is not null)
            {
                var formats = dataObject.GetFormats();
                Data = formats.Length > 0 ? dataObject.GetData(formats[0]) : null;
            }
        }

        public object Data { get; }

        public IDragInfo DragInfo { get; }

        public UIElement VisualTarget { get; }

        public DragDropEffects Effects { get; set; }

        public Type DropTargetAdorner { get; set; }
    }
}
