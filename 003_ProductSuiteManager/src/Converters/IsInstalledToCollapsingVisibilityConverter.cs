/*
 * Shows an element only for an installed release channel; any other value collapses it.
 */
namespace ProductSuiteManager.Converters
{
    using System;
    using Catel.MVVM.Converters;

    public class IsInstalledToCollapsingVisibilityConverter : CollapsingVisibilityConverterBase
    {
        protected override bool IsVisible(object value, Type targetType, object parameter)
        {
            // The pattern test fails on null, so IsInstalled is never read on a null value.
            if (!(value is ReleaseChannel releaseChannel))
            {
                return false;
            }

            return releaseChannel.IsInstalled;
        }
    }
}
