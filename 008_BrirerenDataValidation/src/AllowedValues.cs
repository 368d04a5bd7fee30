/*
 * Reports each value, among those picked by GetValuesToValidate, that is not one of the configured
 * Values, with case optionally ignored. The allowed list is prepared once per call. When
 * CaseSensitive is false it is lowercased with the context culture, or with the invariant culture
 * if none is set, and each value is lowercased the same way before the lookup.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Catel.Logging;
using Brireren.DataValidation.Converters;

namespace Brireren.DataValidation
{
    using System.ComponentModel;

    public class AllowedValues : ValidationRule
    {
        public AllowedValues()
        {
            // Comparison is exact by default.
            CaseSensitive = true;
        }

        [TypeConverter(typeof(ListStringValuesConverter))]
        public string[] Values { get; set; }

        private string _allowedValuesString;
        /// <summary>
        /// Joined on first use and then cached, so the list quoted in messages stays as it was at
        /// that moment even if Values is later replaced.
        /// </summary>
        private string AllowedValuesString { get { return _allowedValuesString ??= string.Join(", ", Values); } }
        public bool CaseSensitive { get; set; }

        #region Overrides of ValidationRule

        public override string Name
        {
            get { return "Allowed values"; }
        }

        public override async Task<List<FieldValidationMessage>> ValidateAsync(RuleValidationContext validationContext)
        {
            var results = new List<FieldValidationMessage>();

            var culture = validationContext.Culture ?? CultureInfo.InvariantCulture;
            var allowedValues = GetAllowedValues(culture);

            var values = validationContext.Data[validationContext.EntityName].GetFieldValues(validationContext.Field.Name);

            foreach (var item in GetValuesToValidate(values, validationContext.Field))
            {
                // Example: Values 'Yes' and 'No' with CaseSensitive false become 'yes' and 'no'.
                // The value 'YES' becomes 'yes' and passes, while the message for a failing value
                // still quotes its original text.
                var value = CaseSensitive ? item.Value : item.Value?.ToLower(culture);

                if (!(allowedValues.Contains(value)))
                {
                    // The limit is checked only when a failure is about to be added, not on every
                    // value.
                    if (!CanContinueValidating(results, validationContext))
                    {
                        break;
                    }

                    results.Add(CreateValidationMessage(validationContext, item.Line, $"Value '{item.Value}' is not allowed. Allowed values are '{AllowedValuesString}'"));
                }
            }

            return results;
        }

        private string[] GetAllowedValues(CultureInfo culture)
        {
            if (CaseSensitive)
            {
                return Values;
            }

            return Values.Select(x => x?.ToLower(culture)).ToArray();
        }

        #endregion
    }
}
