/*
 * Builds a tooltip from a record detail value, formatted with the current culture, and appends the
 * delta when there is one; other inputs give null.
 */
using System;
using System.Globalization;
using Catel;
using Catel.MVVM.Converters;

namespace Brireren.Converters
{
    public class RecordDetailItemValueToToolTipConverter : ValueConverterBase<object>
    {
        #region Methods
        protected override object Convert(object value, Type targetType, object parameter)
        {
            if (value is not RecordDetailItemValue recordDetailItemValue)
            {
                return null;
            }

            var toolTip = ObjectToStringHelper.ToString(recordDetailItemValue.Value, CultureInfo.CurrentCulture);

            // A Value of 10 with a Delta of 2 gives "10 (Δ = 2)"; a null Delta leaves just "10".
            if (recordDetailItemValue.Delta is not null)
            {
                toolTip += $" (Δ = {recordDetailItemValue.Delta})";
            }

            return toolTip;
        }
        #endregion
    }
}
