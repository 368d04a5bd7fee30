/*
 * Marks only the toggle whose name matches EltaRaAccountFeatureToggle.Name as needing a restart,
 * so the base class prompts for that toggle and stays silent for all others.
 */
using Catel;
using Brireren.Services;

namespace Brireren.FeatureToggles
{
    using Catel.Services;
    using Orc;
    using Orc.FeatureToggles;

    public class BrirerenUiAppsFeatureToggleWatcher : FeatureToggleWatcherBase
    {
        public BrirerenUiAppsFeatureToggleWatcher(IFeatureToggleService featureToggleService, IMessageService messageService, IDispatcherService dispatcherService, IRestartApplicationService restartApplicationService) 
            : base(featureToggleService, messageService, dispatcherService, restartApplicationService)
        {
        }

        protected override bool RequiresRestart(FeatureToggle toggle)
        {
            // The match ignores case, so the same name written all in lower case still counts.
            if (toggle.Name.EqualsIgnoreCase(EltaRaAccountFeatureToggle.Name))
            {
                return true;
            }

            return false;
        }
    }
}
