/*
 * Shows a sort indicator only when the bound order equals the RecordSortingOrder given as the
 * converter parameter. Otherwise the indicator is Hidden, so it keeps its layout space.
 */
using System;
using System.Windows;
using Catel.MVVM.Converters;
using Brireren;

namespace Brireren.Converters
{
    public class SortingOrderToVisibilityConverter : ValueConverterBase<RecordSortingOrder>
    {
        #region Methods
        protected override object Convert(RecordSortingOrder value, Type targetType, object parameter)
        {
            if (parameter is null)
            {
                return Visibility.Hidden;
            }

            // The parameter must be a RecordSortingOrder value; the unboxing cast throws
            // InvalidCastException for a string or any other type.
            var expectedOrder = (RecordSortingOrder)parameter;
            if (value == expectedOrder)
            {
                return Visibility.Visible;
            }

            return Visibility.Hidden;
        }
        #endregion
    }
}
