/*
 * Setting keys and their defaults. The theme key is "General.ThemeBaseColor" and its default value
 * is Light.
 */
namespace ProductSuiteManager
{
    internal static class Settings
    {
        public static class Application
        {
            public static class General
            {
                public const string ThemeBaseColor = nameof(General) + "." + nameof(ThemeBaseColor);

                public const string ThemeBaseColorDefaultValue = "Light";
            }
        }
    }
}
