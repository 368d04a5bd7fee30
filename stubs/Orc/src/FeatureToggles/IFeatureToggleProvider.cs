// Stand-in for Orc.FeatureToggles' toggle provider, written for this project; holds only the members the project calls.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Orc.FeatureToggles
{
    public interface IFeatureToggleProvider
    {
        Task<List<FeatureToggle>> ProvideTogglesAsync();
    }
}
