/*
 * Checks that every value of a field also appears in a referenced field In of another table, with
 * case optionally ignored. The referenced values are loaded once into a hash set, and each value
 * picked by GetValuesToValidate is looked up there; each miss yields a message naming the
 * referenced field. A referenced table missing from the loaded data yields one message with no
 * line. ValidateSchemeAsync checks beforehand that the referenced entity and field are declared in
 * the scheme.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Catel;
using Catel.Data;
using Catel.Logging;
using Catel.Threading;
using Brireren.DataValidation.Converters;

namespace Brireren.DataValidation
{
    using System.ComponentModel;

    public class IsContained : ValidationRule
    {
        public IsContained()
        {
            // Comparison is exact by default; IsNotContained inherits this property.
            CaseSensitive = true;
        }

        [TypeConverter(typeof(FieldReferenceConverter))]
        public FieldReference In { get; set; }

        public bool CaseSensitive { get; set; }

        #region Overrides of ValidationRule

        public override string Name
        {
            get { return "IsContained"; }
        }

        public override async Task<List<FieldValidationMessage>> ValidateAsync(RuleValidationContext validationContext)
        {
            var results = new List<FieldValidationMessage>();

            IDataTable inDataTable;
            if (!validationContext.Data.TryGetValue(In.Entity, out inDataTable))
            {
                // When the table is missing, one message with no line is returned and no values
                // are checked.
                results.Add(CreateValidationMessage(validationContext, null, $"'{In.Entity}' does not exist"));
                return results;
            }

            // When CaseSensitive is false, both sides are lowercased with this same culture; the
            // invariant culture is used when the context gives none.
            var culture = validationContext.Culture ?? CultureInfo.InvariantCulture;
            var joinValuesSet = GetJoinValuesSet(inDataTable, culture);

            // Source values come from validationContext.DataTable, not from Data by entity name.
            var fieldValues = validationContext.DataTable.GetFieldValues(validationContext.Field.Name);

            foreach (var item in GetValuesToValidate(fieldValues, validationContext.Field))
            {
                if (!CanContinueValidating(results, validationContext))
                {
                    break;
                }

                var value = CaseSensitive ? item.Value : item.Value?.ToLower(culture);

                // Example: with CaseSensitive false, a referenced 'NL' and a value 'nl' both
                // become 'nl' and match; with CaseSensitive true the value is reported.
                if (!joinValuesSet.Contains(value))
                {
                    results.Add(CreateValidationMessage(validationContext, item.Line, $"Value '{item.Value}' does not exist in [{In.Entity}.{In.Name}]"));
                }
            }

            return results;
        }

        public override Task<IEnumerable<IValidationResult>> ValidateSchemeAsync()
        {
            var validationResults = new List<IValidationResult>();

            var entities = ParentField.Entity.Validator.Entities;

            // SingleOrDefault throws InvalidOperationException if two entities share the name.
            var entity = entities.SingleOrDefault(x => x.EntityName == In.Entity);
            if (entity == null)
            {
                // Returns at the first problem, so a missing entity hides the field check.
                validationResults.Add(new BusinessRuleValidationMessage(ValidationResultType.Error, $"Error: Entity '{In.Entity}' is not defined in the validation scheme"));
                return TaskHelper<IEnumerable<IValidationResult>>.FromResult(validationResults);
            }

            var inField = entity.Fields.SingleOrDefault(x => x.Name == In.Name);
            if (inField == null)
            {
                validationResults.Add(new BusinessRuleValidationMessage(ValidationResultType.Error, $"Error: Field name '{In.Name}' is not defined in the entity '{In.Entity}'"));
                return TaskHelper<IEnumerable<IValidationResult>>.FromResult(validationResults);
            }

            return TaskHelper<IEnumerable<IValidationResult>>.FromResult(validationResults);
        }

        #endregion

        #region Methods
        /// <summary>
        /// The set drops duplicates and gives constant-time lookups. HashSet accepts null, so a
        /// null source value matches a null referenced value.
        /// </summary>
        protected HashSet<string> GetJoinValuesSet(IDataTable inDataTable, CultureInfo culture)
        {
            if (CaseSensitive)
            {
                return new HashSet<string>(inDataTable.GetFieldValues(In.Name).Select(x => x.Value));
            }

            return new HashSet<string>(inDataTable.GetFieldValues(In.Name).Select(x => x.Value?.ToLower(culture)));
        }

        #endregion
    }
}
