/*
 * Reports each line whose field value is null, empty or only whitespace.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Catel;
using Catel.Logging;

namespace Brireren.DataValidation
{
    internal class NotNull : ValidationRule
    {
        #region Overrides of ValidationRule

        public override string Name
        {
            get { return "NotNull"; }
        }

        public override async Task<List<FieldValidationMessage>> ValidateAsync(RuleValidationContext validationContext)
        {
            var results = new List<FieldValidationMessage>();
            var values = validationContext.Data[validationContext.EntityName].GetFieldValues(validationContext.Field.Name);

            // Iterates every raw value rather than the GetValuesToValidate selection that
            // AllowedValues uses, and checks the limit before each line.
            foreach (var item in values)
            {
                if (!CanContinueValidating(results, validationContext))
                {
                    break;
                }

                if (string.IsNullOrWhiteSpace(item.Value))
                {
                    results.Add(CreateValidationMessage(validationContext, item.Line, $"Field cannot be null or empty"));
                }
            }

            return results;
        }

        #endregion
    }

}
