// Stand-in for GongSolutions.Wpf.DragDrop's drop target, written for this project; holds only the members the project calls.
namespace GongSolutions.Wpf.DragDrop
{
    public interface IDropTarget
    {
        void DragOver(IDropInfo dropInfo);

        void Drop(IDropInfo dropInfo);
    }
}
