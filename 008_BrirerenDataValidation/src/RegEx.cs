/*
 * Reports each field value in which the Match pattern finds no match; values are first passed
 * through the field's GetValue.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Catel;
using Catel.Logging;

namespace Brireren.DataValidation
{
    public class RegEx : ValidationRule
    {
        public string Match { get; set; }

        public override string Name => "RegEx";

        public override async Task<List<FieldValidationMessage>> ValidateAsync(RuleValidationContext validationContext)
        {
            var results = new List<FieldValidationMessage>();
            var values = validationContext.Data[validationContext.EntityName].GetFieldValues(validationContext.Field.Name)
                .Select(lineValue => validationContext.Field.GetValue(lineValue));

            // Built once per call and reused for all lines; an invalid pattern throws
            // ArgumentException here, before any line is checked.
            var regEx = new Regex(Match, RegexOptions.Compiled);

            foreach (var item in values)
            {
                if (!CanContinueValidating(results, validationContext))
                {
                    break;
                }

                // IsMatch succeeds on a match anywhere in the value, so '[0-9]+' accepts 'ab1';
                // the pattern needs ^ and $ to test the whole value.
                if (!regEx.IsMatch(item.Value))
                {
                    results.Add(CreateValidationMessage(validationContext, item.Line, $"Value '{item.Value}' does not match pattern '{Match}'"));
                }
            }

            return results;
        }
    }
}
