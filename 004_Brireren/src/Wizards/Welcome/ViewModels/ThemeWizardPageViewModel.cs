/*
 * A view model for the theme page that holds no state or commands.
 */
using Catel.MVVM;

namespace Brireren.Wizards.Welcome.ViewModels
{
    public class ThemeWizardPageViewModel : ViewModelBase
    {
        public ThemeWizardPageViewModel()
        {
        }
        
    }
}
