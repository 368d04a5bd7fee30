/*
 * Flattens a validation context into a list of result messages for list binding. It adds one
 * string per result from GetValidations, in the order returned.
 */
namespace ProductSuiteManager.Converters
{
    using System;
    using System.Collections.Generic;
    using Catel.Data;
    using Catel.MVVM.Converters;

    internal class ValidationContextToIEnumerableConverter : ValueConverterBase<IValidationContext>
    {
        protected override object Convert(IValidationContext value, Type targetType, object parameter)
        {
            var output = new List<string>();

            // A null context yields an empty list rather than null.
            if (value is not null)
            {
                foreach (var result in value.GetValidations())
                {
                    output.Add(result.Message);
                }
            }

            return output;
        }
    }
}
