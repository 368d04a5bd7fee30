/*
 * Base of every rule in a scheme. A rule is initialized once with the field it is written under
 * (ParentField) and then validates the values of the field in a RuleValidationContext. The FieldType
 * rule is one instance shared by all fields of an entity, so messages take their field from the
 * context when one is given and fall back to the parent field otherwise. A rule without its own
 * Level reports at the validator's DefaultLogLevel.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Catel.Data;
using Brireren.DataValidation.Converters;

namespace Brireren.DataValidation
{
    public abstract class ValidationRule
    {
        private ValidationResultType? _level;

        public abstract string Name { get; }

        [TypeConverter(typeof(LogLevelConverter))]
        public ValidationResultType Level
        {
            get { return _level ?? ParentField?.Entity?.Validator?.DefaultLogLevel ?? ValidationResultType.Error; }
            set { _level = value; }
        }

        public Field ParentField { get; private set; }

        public virtual Task InitializeAsync(Field field)
        {
            ParentField = field;
            return Task.CompletedTask;
        }

        public abstract Task<List<FieldValidationMessage>> ValidateAsync(RuleValidationContext validationContext);

        public virtual Task<IEnumerable<IValidationResult>> ValidateSchemeAsync()
        {
            return Task.FromResult(Enumerable.Empty<IValidationResult>());
        }

        protected bool CanContinueValidating(List<FieldValidationMessage> results, RuleValidationContext validationContext)
        {
            return results.Count < validationContext.MaximumValidationResults;
        }

        /// <summary>
        /// The values after the field's trimming; on a nullable field empty values are left out, since
        /// emptiness is the NotNull rule's concern.
        /// </summary>
        protected IEnumerable<LineValue> GetValuesToValidate(IEnumerable<LineValue> values, Field field)
        {
            return values.Select(field.GetValue)
                         .Where(x => !(field.IsNullable && string.IsNullOrEmpty(x.Value)));
        }

        protected FieldValidationMessage CreateValidationMessage(RuleValidationContext validationContext, int line, string messageFormat, params object[] args)
        {
            return CreateValidationMessage(validationContext, null, line, messageFormat, args);
        }

        protected FieldValidationMessage CreateValidationMessage(RuleValidationContext validationContext, Field field, string messageFormat, params object[] args)
        {
            return CreateValidationMessage(validationContext, field, null, messageFormat, args);
        }

        private FieldValidationMessage CreateValidationMessage(RuleValidationContext validationContext, Field field, int? line, string messageFormat, object[] args)
        {
            var messageField = validationContext?.Field ?? field ?? ParentField;
            return new FieldValidationMessage(Level, Name, validationContext?.DataTable, messageField, line, messageFormat, args);
        }
    }
}
