/*
 * Supplies the feature toggles the app knows about to the Orc.FeatureToggles service; the list
 * holds only a new EltaRaAccountFeatureToggle, created fresh on each call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brireren.FeatureToggles
{
    using Orc.FeatureToggles;

    /// <summary>
    /// Feature toggle provider that adds all the current feature toggles.
    /// </summary>
    public class BrirerenUiAppsFeatureToggleProvider : IFeatureToggleProvider
    {
        #region Methods
        public async Task<List<FeatureToggle>> ProvideTogglesAsync()
        {
            var toggles = new List<FeatureToggle>();

            toggles.Add(new EltaRaAccountFeatureToggle());

            return toggles;
        }
        #endregion
    }
}
