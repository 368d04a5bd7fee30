/*
 * Dims content to half opacity while the bound flag is true.
 */
namespace ProductSuiteManager.Converters
{
    using System;
    using Catel.MVVM.Converters;

    public class PendingActionsToOpacityConverter : ValueConverterBase<bool>
    {
        protected override object Convert(bool value, Type targetType, object parameter)
        {
            // The conditional expression is typed double, so false yields 1.0 rather than a boxed
            // int.
            return value ? 0.5 : 1;
        }
    }
}
