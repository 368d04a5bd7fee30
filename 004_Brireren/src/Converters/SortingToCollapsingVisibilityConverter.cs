/*
 * Decides visibility from a sort order and an optional parameter. With a parameter that parses as
 * a RecordSortingOrder name, the element shows only when the order equals it. With no parameter or
 * a blank one, it shows whenever the order is not None. Values that are not a RecordSortingOrder
 * are hidden.
 */
using System;
using Catel;
using Catel.MVVM.Converters;
using Orc.Theming;

namespace Brireren.Converters
{
    public class SortingToCollapsingVisibilityConverter : CollapsingVisibilityConverterBase
    {
        #region Methods
        protected override bool IsVisible(object value, Type targetType, object parameter)
        {
            RecordSortingOrder order;

            if (value is RecordSortingOrder sortingOrder)
            {
                order = sortingOrder;
            }
            else
            {
                return false;
            }

            var parsed = false;
            var expectedOrder = RecordSortingOrder.None;
            var valueShouldMatch = true;

            var parameterAsString = parameter as string;
            if (!string.IsNullOrWhiteSpace(parameterAsString))
            {
                parsed = Enum<RecordSortingOrder>.TryParse(parameterAsString, out expectedOrder);

                // A parsed parameter switches the test from not-equal to equal.
                valueShouldMatch = !parsed;
            }

            if (valueShouldMatch)
            {
                return order != expectedOrder;
            }

            return order == expectedOrder;
        }
        #endregion
    }
}
