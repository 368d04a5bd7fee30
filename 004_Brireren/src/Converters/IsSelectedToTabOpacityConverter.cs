/*
 * Maps a selection flag to opacity: a selected tab is fully opaque and any other is drawn at half
 * opacity.
 */
using System;
using Catel.MVVM.Converters;

namespace Brireren.Converters
{
    public class IsSelectedToTabOpacityConverter : ValueConverterBase<bool>
    {
        #region Methods
        protected override object Convert(bool value, Type targetType, object parameter)
        {
            if (value)
            {
                return 1.0;
            }

            return 0.5;
        }
        #endregion
    }
}
