// Stand-in for Catel's ViewToViewModelMappingType (Catel.MVVM.Views), written for this project; holds only the members the project calls.
namespace Catel.MVVM.Views
{
    public enum ViewToViewModelMappingType
    {
        TwoWayViewWins,
        TwoWayViewModelWins,
        ViewToViewModel,
        ViewModelToView
    }
}
