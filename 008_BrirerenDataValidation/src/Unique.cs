/*
 * Reports each line whose value, optionally combined with the values of the CombineWith fields,
 * repeats a key seen earlier in the table. The first occurrence is kept and only later ones are
 * reported. On a nullable field, rows whose own value is empty are skipped. ValidateSchemeAsync
 * checks that every CombineWith name is a field of the same entity.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Catel.Logging;
using Brireren.DataValidation.Converters;

namespace Brireren.DataValidation
{
    using System.ComponentModel;

    public class Unique : ValidationRule
    {
        public Unique()
        {
            // Empty by default, so the key is the field's own value alone.
            CombineWith = new string[] { };
        }

        [TypeConverter(typeof(ListStringValuesConverter))]
        public string[] CombineWith { get; set; }
        public override string Name
        {
            get { return "Unique"; }
        }

        public override async Task<List<FieldValidationMessage>> ValidateAsync(RuleValidationContext validationContext)
        {
            var results = new List<FieldValidationMessage>();

            // Union keeps the rule's own field first and drops duplicates, so naming that field in
            // CombineWith has no effect.
            var fieldNames = new[] { validationContext.Field.Name }.Union(CombineWith).ToArray();
            var uniqueValues = validationContext.Data[validationContext.EntityName].GetFieldsValues(fieldNames).ToList();
            var set = new HashSet<string>();

            foreach (var item in uniqueValues)
            {
                if (!CanContinueValidating(results, validationContext))
                {
                    break;
                }

                // Values[0] is the rule's own field because it leads fieldNames.
                var field = item.Values[0];
                // The row is skipped even if the combined fields hold values.
                if (string.IsNullOrEmpty(field) && validationContext.Field.IsNullable)
                {
                    continue;
                }

                // Example: field 'A' = '1' combined with 'B' = '2' gives the key '1, 2'.
                var fieldValues = string.Join(", ", item.Values);

                // A repeat is reported and not added again, so a third copy is reported as well.
                if (set.Contains(fieldValues))
                {
                    results.Add(CreateValidationMessage(validationContext, item.Line, "Found duplicate value '{0}'", fieldValues));
                }
                else
                {
                    set.Add(fieldValues);
                }
            }

            return results;
        }

        public override async Task<IEnumerable<Catel.Data.IValidationResult>> ValidateSchemeAsync()
        {
            var validationResults = new List<Catel.Data.IValidationResult>();

            var entity = ParentField.Entity;
            foreach (string fieldName in CombineWith)
            {
                // Names must match exactly, case-sensitively.
                var fieldExists = entity.Fields.Any(x => string.Equals(x.Name, fieldName));
                if (!fieldExists)
                {
                    // There is no run context at scheme time, so null is passed together with the
                    // parent field.
                    validationResults.Add(CreateValidationMessage(null, ParentField, "Field name '{0}' must be defined in {1} entity", fieldName, entity.EntityName));
                }
            }

            return validationResults;
        }
    }
}
