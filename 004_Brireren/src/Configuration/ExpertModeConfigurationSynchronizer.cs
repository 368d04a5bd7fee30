/*
 * Makes a change to the boolean key "General.IsExpertMode" (default false) ask the user to
 * restart, through the shared restart-required base.
 */
namespace Brireren.Configuration
{
    using Catel.Configuration;
    using Catel.Services;
    using Brireren.Services;

    public class ExpertModeConfigurationSynchronizer : RestartRequiredConfigurationSynchronizerBase<bool>
    {
        #region Constructors
        public ExpertModeConfigurationSynchronizer(IConfigurationService configurationService, IMessageService messageService, IRestartApplicationService restartApplicationService, IDispatcherService dispatcherService)
            : base("General.IsExpertMode", false, configurationService, messageService, restartApplicationService, dispatcherService)
        {
            // Not applied at startup, so loading the stored value does not raise the restart
            // prompt.
            ApplyAtStartup = false;
        }
        #endregion
    }
}
