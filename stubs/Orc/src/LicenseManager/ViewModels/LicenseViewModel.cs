// Stand-in for Orc.LicenseManager's licence dialog view model, written for this project; holds only the members the project calls.
using Catel.MVVM;

namespace Orc.LicenseManager.ViewModels
{
    public class LicenseViewModel : ViewModelBase
    {
        public LicenseViewModel(LicenseInfo licenseInfo)
        {
            LicenseInfo = licenseInfo;
            Title = licenseInfo?.Title;
        }

        public LicenseInfo LicenseInfo { get; }
    }
}
