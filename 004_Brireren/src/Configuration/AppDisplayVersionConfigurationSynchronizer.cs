/*
 * Lets the "App.DisplayVersion" setting override the version shown in ApplicationInfo, and
 * restores the original version when the setting is cleared. Because it is applied at startup, a
 * stored override takes effect at launch. The two fields remember whether an override is active
 * and which value it replaced.
 */
namespace Brireren.Configuration
{
    using Catel;
    using Catel.Configuration;
    using Catel.Logging;
    using Orchestra.Configuration;

    public class AppDisplayVersionConfigurationSynchronizer : ConfigurationSynchronizerBase<string>
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(AppDisplayVersionConfigurationSynchronizer));

        private readonly ApplicationInfo _applicationInfo;
        /// <summary>
        /// Holds the real version only while an override is active.
        /// </summary>
        private string _originalDisplayVersion;
        private bool _isOverriden;
        #endregion

        #region Constructors
        public AppDisplayVersionConfigurationSynchronizer(IConfigurationService configurationService, ApplicationInfo applicationInfo)
            : base("App.DisplayVersion", string.Empty, configurationService)
        {
            Argument.IsNotNull(() => applicationInfo);

            _applicationInfo = applicationInfo;
            _isOverriden = false;

            ApplyAtStartup = true;
        }
        #endregion

        #region Methods
        protected override string GetStatus(string value)
        {
            // Returns null, so no status text is produced for this key.
            return null;
        }

        protected override void ApplyConfiguration(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                Log.Debug("Configuration key '{0}' has changed to not null or empty value, modifying application's DisplayVersion", Key);

                // The original is captured only on the first override. Example: with an original
                // of "1.0", setting "beta" saves "1.0", a later "rc" keeps it, and clearing the
                // setting restores "1.0".
                if (!_isOverriden)
                {
                    _originalDisplayVersion = _applicationInfo.General.DisplayVersion;
                }

                _applicationInfo.General.DisplayVersion = value;

                _isOverriden = true;
            }
            else
            {
                // An empty value with no override active changes nothing.
                if (_isOverriden)
                {
                    Log.Debug("Configuration key '{0}' has changed to null or empty value, restoring original application's DisplayVersion", Key);

                    _applicationInfo.General.DisplayVersion = _originalDisplayVersion;

                    _originalDisplayVersion = null;
                    _isOverriden = false;
                }
            }
        }
        #endregion
    }
}
