/*
 * Turns the string setting "General.AutomaticProjectRefreshOption" into the two flags on the
 * project refresh service. The setting defaults to "EnabledWithPrompting". The status text comes
 * from the list of refresh modes offered by the refresh-mode service.
 */
namespace Brireren.Configuration
{
    using System.Linq;
    using Catel;
    using Catel.Configuration;
    using Brireren.Services;
    using Orchestra.Configuration;

    public class AutomaticRefreshConfigurationSynchronizer : ConfigurationSynchronizerBase<string>
    {
        #region Fields
        private readonly IProjectRefreshModeService _projectRefreshModeService;
        private readonly IRefreshProjectService _refreshProjectService;
        #endregion

        #region Constructors
        public AutomaticRefreshConfigurationSynchronizer(IConfigurationService configurationService, IProjectRefreshModeService projectRefreshModeService, IRefreshProjectService refreshProjectService)
            : base("General.AutomaticProjectRefreshOption", "EnabledWithPrompting", configurationService)
        {
            Argument.IsNotNull(() => projectRefreshModeService);
            Argument.IsNotNull(() => refreshProjectService);

            _projectRefreshModeService = projectRefreshModeService;
            _refreshProjectService = refreshProjectService;
        }
        #endregion

        #region Methods
        protected override string GetStatus(string value)
        {
            // Matches the setting value against each mode's SettingValue using an exact,
            // case-sensitive comparison.
            var projectRefreshMode = _projectRefreshModeService.GetProjectRefreshModes().FirstOrDefault(x => string.Equals(x.SettingValue, value));
            if (projectRefreshMode is null)
            {
                // An unknown value yields an empty status rather than null.
                return string.Empty;
            }

            return projectRefreshMode.Description;
        }

        protected override void ApplyConfiguration(string value)
        {
            // "Disabled" turns both flags off, "EnabledWithPrompting" turns both on, and
            // "EnabledWithoutPrompting" refreshes without a prompt. Any other value, including a
            // different casing, leaves both flags unchanged.
            switch (value)
            {
                case "Disabled":
                    _refreshProjectService.IsEnabled = false;
                    _refreshProjectService.IsPromptEnabled = false;
                    break;

                case "EnabledWithPrompting":
                    _refreshProjectService.IsEnabled = true;
                    _refreshProjectService.IsPromptEnabled = true;
                    break;

                case "EnabledWithoutPrompting":
                    _refreshProjectService.IsEnabled = true;
                    _refreshProjectService.IsPromptEnabled = false;
                    break;
            }
        }
        #endregion
    }
}
