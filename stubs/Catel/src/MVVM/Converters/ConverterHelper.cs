// Stand-in for Catel's converter helper (Catel.MVVM.Converters), written for this project; holds only the members the
// project calls.
namespace Catel.MVVM.Converters
{
    public static class ConverterHelper
    {
        /// <summary>
        /// True when the parameter is true, as a bool or as text ("true", "True").
        /// </summary>
        public static bool ShouldInvert(object parameter)
            => parameter switch
            {
                bool value => value,
                string text => bool.TryParse(text.Trim(), out var value) && value,
                _ => false
            };
    }
}
