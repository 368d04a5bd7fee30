/*
 * Keeps the roaming setting "Theming.BaseColorScheme" (default "Light") and the base color scheme
 * service in step in both directions. A setting change is pushed to the service. A service change
 * is written back to the setting, and a flag makes the next apply skip pushing that same value
 * back.
 */
namespace Brireren.Configuration
{
    using System;
    using Catel;
    using Catel.Configuration;
    using Catel.Logging;
    using Orc.Theming;
    using Orchestra.Configuration;

    public class ThemingBaseColorSchemeConfigurationSynchronizer : ConfigurationSynchronizerBase<string>
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(ThemingBaseColorSchemeConfigurationSynchronizer));

        private readonly IBaseColorSchemeService _baseColorSchemeService;
        /// <summary>
        /// Set when a service change is written to the configuration. The next ApplyConfiguration
        /// clears it and returns without calling the service.
        /// </summary>
        private bool _ignoreEvent;
        #endregion

        #region Constructors
        public ThemingBaseColorSchemeConfigurationSynchronizer(IConfigurationService configurationService, IBaseColorSchemeService baseColorSchemeService)
            : base("Theming.BaseColorScheme", "Light", configurationService)
        {
            Argument.IsNotNull(() => baseColorSchemeService);

            _baseColorSchemeService = baseColorSchemeService;
            _baseColorSchemeService.BaseColorSchemeChanged += OnBaseColorSchemeServiceBaseColorSchemeChanged;
            ApplyAtStartup = true;
        }

        private void OnBaseColorSchemeServiceBaseColorSchemeChanged(object sender, EventArgs e)
        {
            _ignoreEvent = true;
            // Uses the same key as the base constructor, so it updates the value this synchronizer
            // tracks.
            ConfigurationService.SetRoamingValue("Theming.BaseColorScheme", _baseColorSchemeService.GetBaseColorScheme());
        }
        #endregion

        #region Methods
        protected override string GetStatus(string value)
        {
            // Returns null, so no status text is produced.
            return null;
        }

        protected override void ApplyConfiguration(string value)
        {
            if (_ignoreEvent)
            {
                _ignoreEvent = false;
                return;
            }

            try
            {
                _baseColorSchemeService.SetBaseColorScheme(value);
            }
            catch (Exception ex)
            {
                // Errors from the service are logged with the requested name and not rethrown.
                Log.Error(ex, "Failed to set base color scheme to '" + value + "'");
            }
        }
        #endregion
    }
}
