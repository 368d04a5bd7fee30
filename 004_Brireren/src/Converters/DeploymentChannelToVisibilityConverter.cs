/*
 * Shows an element for every deployment channel except STABLE. Values that are not a
 * DeploymentChannel, null included, count as not visible, which the collapsing base turns into
 * Collapsed.
 */
using System;
using Catel.MVVM.Converters;
using Brireren;

namespace Brireren.Converters
{
    public class DeploymentChannelToVisibilityConverter : CollapsingVisibilityConverterBase
    {
        #region Methods
        protected override bool IsVisible(object value, Type targetType, object? parameter)
        {
            if (value is DeploymentChannel channel)
            {
                if (channel == DeploymentChannel.Stable)
                {
                    return false;
                }

                return true;
            }

            return false;
        }
        #endregion
    }
}
