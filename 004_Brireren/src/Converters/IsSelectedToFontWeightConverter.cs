/*
 * Maps a selection flag to a font weight: selected items are bold and all others normal, so only
 * the true case changes the look.
 */
using System;
using System.Windows;
using Catel.MVVM.Converters;

namespace Brireren.Converters
{
    public class IsSelectedToFontWeightConverter : ValueConverterBase<bool>
    {
        #region Methods
        protected override object Convert(bool value, Type targetType, object parameter)
        {
            if (value)
            {
                return FontWeights.Bold;
            }

            return FontWeights.Normal;
        }
        #endregion
    }
}
