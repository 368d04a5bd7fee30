/*
 * Renders a validation context as a plain-text report. When there is nothing to report it writes a
 * single success line; otherwise it writes a header, a blank line and one bullet per result
 * message.
 */
namespace ProductSuiteManager.Converters
{
    using System;
    using System.Text;
    using Catel.Data;
    using Catel.MVVM.Converters;
    using Catel.Text;

    internal class ValidationContextToTextConverter : ValueConverterBase<IValidationContext>
    {
        protected override object Convert(IValidationContext value, Type targetType, object parameter)
        {
            var output = new StringBuilder();

            if (value is null || !value.HasErrors && !value.HasWarnings)
            {
                output.AppendLine("No problems detected");
            }
            else
            {
                output.AppendLine("Found the following warnings and errors:");
                output.AppendLine();

                foreach (var result in value.GetValidations())
                {
                    // This format overload comes from Catel.Text. Two results give the lines "*
                    // first" and "* second", each ending in a line break.
                    output.AppendLine("* {0}", result.Message);
                }
            }

            return output.ToString();
        }
    }
}
