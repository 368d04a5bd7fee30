/*
 * Empty view model for the support center, with no properties or commands.
 */
namespace Brireren.ViewModels
{
    using Catel.MVVM;

    public class SupportCenterViewModel : ViewModelBase
    { 
    }
}
