/*
 * Shows an element when a validation context reports errors or warnings, and hides it otherwise.
 */
namespace ProductSuiteManager.Converters
{
    using System;
    using System.Windows;
    using Catel.MVVM.Converters;

    internal class ValidationContextToHidingVisibilityConverter : VisibilityConverterBase
    {
        /// <summary>
        /// Passing Hidden makes the invisible state keep its layout space instead of collapsing.
        /// </summary>
        public ValidationContextToHidingVisibilityConverter()
            : base(Visibility.Hidden)
        {
        }

        protected override bool IsVisible(object value, Type targetType, object parameter)
        {
            var validationContext = (Catel.Data.IValidationContext) value;

            // Casting null gives null and the null test runs first, so HasErrors is never read on
            // a null context.
            if (value is null || !validationContext.HasErrors && !validationContext.HasWarnings)
            {
                return false;
            }

            return true;
        }
    }
}
