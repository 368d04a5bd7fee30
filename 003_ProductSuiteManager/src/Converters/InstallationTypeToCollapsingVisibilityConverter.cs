/*
 * Decides visibility from an InstallationType value and a converter parameter that names one of
 * its members. The element shows only when both match and collapses otherwise.
 */
namespace ProductSuiteManager.Converters
{
    using System;
    using Catel;
    using Catel.MVVM.Converters;

    public class InstallationTypeToCollapsingVisibilityConverter : CollapsingVisibilityConverterBase
    {
        protected override bool IsVisible(object value, Type targetType, object parameter)
        {
            var parameterString = parameter as string;
            if (string.IsNullOrEmpty(parameterString))
            {
                return false;
            }

            if (value is InstallationType installationType)
            {
                // The parameter is parsed ignoring case, so "squirrel" matches
                // InstallationType.Squirrel. A name that does not parse hides the element.
                if (Enum<InstallationType>.TryParse(parameterString, true, out InstallationType installationTypeParameter))
                {
                    return installationTypeParameter == installationType;
                }
            }

            return false;
        }
    }
}
