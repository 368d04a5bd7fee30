// Stand-in for Orc.FeatureToggles' manage dialog view model, written for this project; holds only the members the project calls.
using System.Collections.Generic;
using System.Linq;
using Catel.MVVM;

namespace Orc.FeatureToggles.ViewModels
{
    public class ManageFeatureTogglesViewModel : ViewModelBase
    {
        public ManageFeatureTogglesViewModel(IFeatureToggleService featureToggleService)
        {
            Title = "Manage feature toggles";
            Toggles = featureToggleService.GetToggles().ToList();
        }

        public List<FeatureToggle> Toggles { get; }
    }
}
