/*
 * Enables a grid column header only when the bound number is greater than 3, so exactly 3 gives
 * false.
 */
using System;
using Catel.MVVM.Converters;

namespace Brireren.Converters
{
    public class GridViewColumnHeaderToIsEnabledConverter : ValueConverterBase<double>
    {
        #region Methods
        protected override object Convert(double value, Type targetType, object parameter)
        {
            return value > 3;
        }
        #endregion
    }
}
