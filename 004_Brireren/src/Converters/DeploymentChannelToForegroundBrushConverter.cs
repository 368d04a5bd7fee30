/*
 * Picks the text brush for a deployment channel: red for ALPHA, orange for BETA, and the theme's
 * Orc.Brushes.Black for anything else, STABLE included. The theme brush is looked up on every
 * call, so it follows the current theme.
 */
using System;
using System.Windows.Media;
using Catel.MVVM.Converters;
using Brireren;

namespace Brireren.Converters
{
    public class DeploymentChannelToForegroundBrushConverter : ValueConverterBase<DeploymentChannel, SolidColorBrush>
    {
        #region Methods
        protected override object Convert(DeploymentChannel value, Type targetType, object? parameter)
        {
            return value switch
            {
                DeploymentChannel.Alpha => Brushes.Red,
                DeploymentChannel.Beta => Brushes.Orange,
                _ => global::Orc.Theming.ThemeManager.Current.GetThemeColorBrush("Orc.Brushes.Black"),
            };
        }
        #endregion
    }
}
