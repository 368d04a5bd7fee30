/*
 * Colours a record detail cell: light salmon when the value differs, pale green when it matches,
 * and transparent for anything that is not a RecordDetailItemValue.
 */
using System;
using System.Windows.Media;
using Catel.MVVM.Converters;

namespace Brireren.Converters
{
    public class RecordDetailItemValueToSolidColorBrushConverter : ValueConverterBase<object>
    {
        #region Methods
        protected override object Convert(object value, Type targetType, object parameter)
        {
            if (value is not RecordDetailItemValue recordDetailItemValue)
            {
                return Brushes.Transparent;
            }

            if (recordDetailItemValue.IsDifferent)
            {
                return Brushes.LightSalmon;
            }

            return Brushes.PaleGreen;
        }
        #endregion
    }
}
