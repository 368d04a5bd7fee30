/*
 * Defines the account sign-in feature toggle, off by default; its Name constant is also what the
 * restart watcher matches.
 */
using Orc.FeatureToggles;

namespace Brireren.FeatureToggles
{
    /// <summary>
    /// Defines the feature that allows signing in with a EltaRa account.
    /// </summary>
    public class EltaRaAccountFeatureToggle : FeatureToggle
    {
        public const string Name = "EltaRa account";

        public const bool DefaultValue = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="EltaRaAccountFeatureToggle"/> class.
        /// </summary>
        public EltaRaAccountFeatureToggle()
        {
            // The base. prefix is required because the constants Name and DefaultValue hide the
            // inherited members of the same names.
            base.Name = Name;
            base.DefaultValue = DefaultValue;
            Description = "Whenever this feature is enabled, the app will allow a user to sign in using a EltaRa account and automatically manage licenses via this account";
        }
    }
}
