// Stand-in for Orc.FeatureToggles' manage dialog view model, written for this project; holds only the members the project calls.
// Lists copies of the toggles for editing; saving keeps each changed value through the feature toggle service.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Catel.MVVM;

namespace Orc.FeatureToggles.ViewModels
{
    public class ManageFeatureTogglesViewModel : ViewModelBase
    {
        private readonly IFeatureToggleService _featureToggleService;

        public ManageFeatureTogglesViewModel(IFeatureToggleService featureToggleService)
        {
            _featureToggleService = featureToggleService;

            Title = "Manage feature toggles";
            Toggles = featureToggleService.GetToggles()
                .Select(x => new FeatureToggle { Name = x.Name, Description = x.Description, DefaultValue = x.DefaultValue, Value = x.Value })
                .ToList();
        }

        public List<FeatureToggle> Toggles { get; }

        protected override Task<bool> SaveAsync()
        {
            var toggles = _featureToggleService.GetToggles().ToList();
            foreach (var toggle in Toggles.Where(x => toggles.Any(y => y.Name == x.Name && y.Value != x.Value)))
            {
                _featureToggleService.SetValue(toggle.Name, toggle.Value);
            }

            return Task.FromResult(true);
        }
    }
}
