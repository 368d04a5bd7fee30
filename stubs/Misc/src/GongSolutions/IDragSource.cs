// Stand-in for GongSolutions.Wpf.DragDrop's drag source, written for this project; holds only the members the project calls.
using System;
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    public interface IDragSource
    {
        void StartDrag(IDragInfo dragInfo);

        bool CanStartDrag(IDragInfo dragInfo);

        void Dropped(IDropInfo dropInfo);

        void DragCancelled();

        void DragDropOperationFinished(DragDropEffects operationResult, IDragInfo dragInfo);

        bool TryCatchOccurredException(Exception exception);
    }
}
