/*
 * Checks that each non-blank value of a field parses as the field's declared type, using the
 * culture of the entity's validator, and reports an Error-level message for each line that does
 * not. Blank values are skipped, so emptiness is left to NotNull. String fields accept anything,
 * while an unknown field type throws instead of producing messages.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Catel.Data;
using Catel.Logging;

namespace Brireren.DataValidation
{
    internal class FieldType : ValidationRule
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(FieldType));

        public FieldType()
        {
            // Messages from this rule are raised at Error level.
            Level = ValidationResultType.Error;
        }

        #region Overrides of ValidationRule

        public override string Name
        {
            get { return "FieldType"; }
        }

        public override async Task<List<FieldValidationMessage>> ValidateAsync(RuleValidationContext validationContext)
        {
            var results = new List<FieldValidationMessage>();

            var values = validationContext.Data[validationContext.EntityName].GetFieldValues(validationContext.Field.Name);

            foreach (var item in values)
            {
                // Null, empty or whitespace-only values are accepted whatever the type.
                if (string.IsNullOrWhiteSpace(item.Value))
                {
                    continue;
                }

                if (!CanContinueValidating(results, validationContext))
                {
                    break;
                }

                // The culture is read for each value from the entity's Validator, not from the
                // context's Culture.
                var culture = validationContext.Field.Entity.Validator.Culture;

                switch (validationContext.Field.Type)
                {
                    case FieldTypeEnum.String:
                        // Anything is possible
                        break;

                    case FieldTypeEnum.DateTime:
                        if (!DateTime.TryParse(item.Value, culture, DateTimeStyles.None, out _))
                        {
                            results.Add(RaiseMessage(validationContext, item));
                        }
                        break;

                    case FieldTypeEnum.Decimal:
                        // NumberStyles.Any admits signs, thousands separators, currency symbols,
                        // parentheses and exponents, so under en-US '(1,234.5)' parses as -1234.5.
                        if (!double.TryParse(item.Value, NumberStyles.Any, culture, out _))
                        {
                            results.Add(RaiseMessage(validationContext, item));
                        }
                        break;

                    case FieldTypeEnum.Integer:
                        // With NumberStyles.Any an integer may carry a decimal point only if the
                        // fraction is zero: '12.00' passes, '12.5' fails, and a value outside the
                        // int range also fails.
                        if (!int.TryParse(item.Value, NumberStyles.Any, culture, out _))
                        {
                            results.Add(RaiseMessage(validationContext, item));
                        }
                        break;

                    case FieldTypeEnum.TimeSpan:
                        if (!TimeSpan.TryParse(item.Value, culture, out _))
                        {
                            results.Add(RaiseMessage(validationContext, item));
                        }
                        break;

                    default:
                        // A FieldTypeEnum value not handled above throws and ends the run instead
                        // of reporting the line.
                        throw Log.ErrorAndCreateException<Exception>("Unknown field type");
                }
            }

            return results;
        }

        private FieldValidationMessage RaiseMessage(RuleValidationContext validationContext, LineValue value)
        {
            return CreateValidationMessage(validationContext, value.Line, $"Value '{value.Value}' is not {validationContext.Field.Type}");
        }

        #endregion
    }
}
