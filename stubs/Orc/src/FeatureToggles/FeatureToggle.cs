// Stand-in for Orc.FeatureToggles' feature toggle, written for this project; holds only the members the project calls.
namespace Orc.FeatureToggles
{
    public class FeatureToggle
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public bool DefaultValue { get; set; }

        /// <summary>
        /// The value the user chose; null while the default applies.
        /// </summary>
        public bool? Value { get; set; }

        public bool EffectiveValue => Value ?? DefaultValue;
    }
}
