/*
 * Acts as the drop target for record details views. It reads the integer id from the drag data,
 * fetches the stored metadata list from the drag-and-drop service and appends that list to the
 * target view model's root metadata. DragOver decides whether the copy effect and highlight are
 * offered, while Drop itself checks only that the data can be resolved.
 */
using System.Collections.Generic;
using System.Windows;
using Catel;
using Catel.Windows;
using GongSolutions.Wpf.DragDrop;
using Brireren.Services;
using Brireren.ViewModels;
using Brireren.Views;
using Orc.Metadata;

namespace Brireren.DragAndDrop
{
    internal class RecordDetailsDropHandler : IDropTarget
    {
        private readonly IDragAndDropService _dragAndDropService;

        public RecordDetailsDropHandler(IDragAndDropService dragAndDropService)
        {
            Argument.IsNotNull(() => dragAndDropService);

            _dragAndDropService = dragAndDropService;
        }

        #region IDropTarget Members
        public void DragOver(IDropInfo dropInfo)
        {
            var objectData = GetObjectData(dropInfo);
            if (objectData is null)
            {
                // Returning without setting Effects means the copy effect and highlight are not
                // offered.
                return;
            }

            var viewModel = GetTargetViewModel(dropInfo);
            // A panel's own first entry is not offered back to it. The check uses reference
            // equality, so an equal but separate list would still be accepted.
            if (ReferenceEquals(viewModel.RootMetadata[0], objectData))
            {
                return;
            }

            // Rule: no more then 6
            if (viewModel.RootMetadata.Count >= 6)
            {
                // With six entries already present, e.g. the original plus five drops, no further
                // drop is offered.
                return;
            }

            // Accept the drop
            dropInfo.Effects = DragDropEffects.Copy;
            dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
        }

        public void Drop(IDropInfo dropInfo)
        {
            var objectData = GetObjectData(dropInfo);
            if (objectData is null)
            {
                return;
            }
           
            var viewModel = GetTargetViewModel(dropInfo);
            viewModel.RootMetadata.Add(objectData);
        }
        #endregion
        
        private List<IMetadataValue>? GetObjectData(IDropInfo dropInfo)
        {
            // Drag data that is not an int, e.g. from another drag source, is ignored.
            if (dropInfo.Data is not int)
            {
                return null;
            }
            
            var dataId = (int)dropInfo.Data;
            // The as cast gives null when the stored object is not a List<IMetadataValue>.
            var objectData = _dragAndDropService.GetData(dataId) as List<IMetadataValue>;
            return objectData;
        }

        private RecordDetailsViewModel GetTargetViewModel(IDropInfo dropInfo)
        {
            // Get the target of the drop.
            var recordDetailsView = dropInfo.VisualTarget.FindLogicalOrVisualAncestorByType<RecordDetailsView>();
            if (recordDetailsView is null || recordDetailsView.ViewModel is not RecordDetailsViewModel vm)
            {
                return null;
            }

            return vm;
        }
    }
}
