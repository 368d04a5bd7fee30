/*
 * Shows a column's sort position in brackets: 1 gives "(1)", while 0 or any negative number gives
 * null so nothing appears.
 */
using System;
using Catel.MVVM.Converters;
using Brireren;

namespace Brireren.Converters
{
    public class SortingOrderToOrderDisplayConverter : ValueConverterBase<int>
    {
        #region Methods
        protected override object Convert(int value, Type targetType, object? parameter)
        {
            if (value <= 0)
            {
                return null;
            }

            return $"({value})";
        }
        #endregion
    }
}
