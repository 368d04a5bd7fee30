/*
 * Empty view model behind the info center view; holds no state or commands.
 */
namespace Brireren.ViewModels
{
    using Catel;
    using Catel.MVVM;
    
    public class InfoCenterViewModel : ViewModelBase
    {
        public InfoCenterViewModel()
        { }
    }
}
