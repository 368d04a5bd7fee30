/*
 * Gives the badge text for a deployment channel. STABLE gives null so no label is shown, and any
 * value outside the three named channels gives UNKNOWN.
 */
using System;
using Catel.MVVM.Converters;
using Brireren;

namespace Brireren.Converters
{
    public class DeploymentChannelToStringConverter : ValueConverterBase<DeploymentChannel>
    {
        #region Methods
        protected override object Convert(DeploymentChannel value, Type targetType, object parameter)
        {
            return value switch
            {
                DeploymentChannel.Alpha => "ALPHA",
                DeploymentChannel.Beta => "BETA",
                DeploymentChannel.Stable => null,
                _ => "UNKNOWN",
            };
        }
        #endregion
    }
}
