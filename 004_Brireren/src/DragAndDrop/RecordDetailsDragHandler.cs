/*
 * Acts as the drag source for record details views. When a drag starts, it stores the view model's
 * first root metadata entry in the drag-and-drop service and carries only the returned integer id
 * as drag data, which RecordDetailsDropHandler turns back into the object. After a drop, it closes
 * the pinnable tooltip or popup that the drag started from.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using Catel;
using Catel.Windows;
using GongSolutions.Wpf.DragDrop;
using Brireren.Services;
using Brireren.ViewModels;
using Brireren.Views;
using Orc.Controls;

namespace Brireren.DragAndDrop
{

    internal class RecordDetailsDragHandler : IDragSource
    {
        private readonly IDragAndDropService _dragAndDropService;

        public RecordDetailsDragHandler(IDragAndDropService dragAndDropService)
        {
            Argument.IsNotNull(() => dragAndDropService);

            _dragAndDropService = dragAndDropService;
        }

        #region IDragSource Members
        public void StartDrag(IDragInfo dragInfo)
        {
            // Is field actually dragged?
            var recordDetailsView = dragInfo.VisualSource.FindLogicalOrVisualAncestorByType<RecordDetailsView>();
            // When the source is not inside a RecordDetailsView with this view model, no data is
            // set and the effect below becomes None, so nothing can be dropped.
            if (recordDetailsView is not null && recordDetailsView.ViewModel is RecordDetailsViewModel vm)
            {
                // Store metadata
                int dataId = _dragAndDropService.SetData(vm.RootMetadata[0]);
                // Only an int travels with the drag; the object itself stays in the service under
                // this id.
                dragInfo.Data = dataId;
            }

            // Copy tells the drop target that the source keeps its own data.
            dragInfo.Effects = dragInfo.Data is not null ? DragDropEffects.Copy : DragDropEffects.None;
        }

        public bool CanStartDrag(IDragInfo dragInfo)
        {
            // Always
            return true;
        }

        public virtual void Dropped(IDropInfo dropInfo)
        {
            // Don't allow Popups to stay open after dragging
            var visualSource = dropInfo.DragInfo.VisualSource;
            if (visualSource is null)
            {
                return;
            }

            // The nearest pinnable tooltip is checked first; once one is hidden, any popup around
            // it is left alone.
            var pinnableToolTip = visualSource.FindLogicalOrVisualAncestorByType<PinnableToolTip>();
            if (pinnableToolTip is not null)
            {
                pinnableToolTip.Hide();
                return;
            }

            var popup = visualSource.FindLogicalOrVisualAncestorByType<Popup>();
            if (popup is not null)
            {
                popup.SetCurrentValue(Popup.IsOpenProperty, false);
                return;
            }
        }

        public virtual void DragCancelled()
        {
        }

        public void DragDropOperationFinished(DragDropEffects operationResult, IDragInfo dragInfo)
        {
        }

        public bool TryCatchOccurredException(Exception exception)
        {
            return false;
        }
        #endregion
    }
}
