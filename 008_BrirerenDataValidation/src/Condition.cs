/*
 * Compares each value of a field with a target: either the fixed Value or, when FieldName is set,
 * the value at the same position in another field of the same entity. Both sides are parsed into a
 * CLR type chosen from the field type and compared through IComparable, and Comparer decides which
 * comparison results pass. Each failing line yields a message that names the comparer and the
 * target. ValidateSchemeAsync checks up front that a referenced field exists; the single-comparer
 * subclasses only preset Comparer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Catel;
using Catel.Logging;

namespace Brireren.DataValidation
{
    public class Condition : ValidationRule
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(Condition));

        #region Properties

        /// <summary>
        /// Decides which CompareTo outcomes pass; the subclasses set it in their constructors, and
        /// Name reports it.
        /// </summary>
        public Comparer Comparer { get; set; }
        public string FieldName { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// Replaces an empty value when the parent field is nullable; the replacement is then
        /// parsed like any other value.
        /// </summary>
        public string DefaultIfNull { get; set; }

        #endregion

        #region Overrides of ValidationRule

        public override string Name
        {
            get { return Comparer.ToString(); }
        }

        public override async Task<List<FieldValidationMessage>> ValidateAsync(RuleValidationContext validationContext)
        {
            var results = new List<FieldValidationMessage>();

            // 1 Check if a cross-field condition or single value condition
            var targetType = GetTargetType();

            // 2 Get all values to validate
            var sourceValues = validationContext.Data[validationContext.EntityName].GetFieldValues(validationContext.Field.Name).ToList();

            // 3 Get target values
            var targetValues = GetValues(validationContext.Data, validationContext.EntityName, targetType);

            // 4 Get type (clr type, as this is faster)
            var clrType = GetClrType(validationContext.Field.Type);
            
            // 5 Loop every value and validate
            var valuesCount = sourceValues.Count;
            // Index i pairs each source line with the target value at the same index. In reference
            // mode both fields must therefore list their values in the same line order, and fewer
            // target values than source values makes targetValues[i] throw
            // ArgumentOutOfRangeException.
            for (var i = 0; i < valuesCount; i++)
            {
                // The limit is checked before every line, not only before failures.
                if (!CanContinueValidating(results, validationContext))
                {
                    break;
                }

                var entityLine = sourceValues[i];

                var targetValue = GetTargetValue(targetValues, i, targetType);

                var value = GetValue(entityLine.Value);

                // An empty cell of a nullable field without DefaultIfNull holds nothing to
                // compare, so the line passes.
                if (value is null && ParentField.IsNullable)
                {
                    continue;
                }

                // The culture comes from the field's entity, not from the context's Culture.
                var culture = validationContext.Field.Entity.Culture;

                if (!IsGenericCondition(clrType, value, targetValue, culture))
                {
                    results.Add(CreateValidationMessage(validationContext, entityLine.Line, $"Value '{value}' must be '{Comparer}' '{targetValue}'"));
                }
            }

            return results;
        }

        private string GetValue(string value)
        {
            // Nullability and value processing come from the rule's ParentField, not from the
            // context field.
            var parentField = ParentField;
            if (parentField.IsNullable && string.IsNullOrEmpty(value))
            {
                return DefaultIfNull;
            }

            return parentField.GetValue(value);
        }

        public ConditionTargetType GetTargetType()
        {
            if (!string.IsNullOrEmpty(FieldName))
            {
                return ConditionTargetType.Reference;
            }

            return ConditionTargetType.Value;
        }

        /// <summary>
        /// In value mode targetValues holds only Value, so the fixed Value is returned for every
        /// index.
        /// </summary>
        private string GetTargetValue(List<string> targetValues, int i, ConditionTargetType targetType)
        {
            if (targetType == ConditionTargetType.Reference)
            {
                return targetValues[i];
            }

            return Value;
        }

        private List<string> GetValues(DataStorage data, string entityName, ConditionTargetType targetType)
        {
            if (targetType == ConditionTargetType.Reference)
            {
                return data[entityName].GetFieldValues(FieldName).Select(x => x.Value).ToList();
            }

            return new List<string>() { Value };
        }

        private bool IsGenericCondition(Type clrType, string value, string targetValue, System.Globalization.CultureInfo cultureInfo)
        {
            try
            {
                // Both sides use the same CLR type and culture; for an Integer field, '5' and '7'
                // become 5 and 7.
                var parsedValue = ParseStringValue(clrType, value, cultureInfo);
                var parsedTargetValue = ParseStringValue(clrType, targetValue, cultureInfo);

                // A source that parses to null, such as a null value in a string field, fails the
                // line after a warning.
                if (parsedValue == null)
                {
                    Log.Warning($"Unable to parse '{value ?? "NULL"}'");
                    return false;
                }

                // Worked example with LessThanOrEqualTo: 5 against 7 gives -1 and passes in the
                // first branch. 9 against 7 gives 1, which only GreaterThan, GreaterThanOrEqualTo
                // and NotEqualTo accept, so the line falls through to false and is reported.
                int result = parsedValue.CompareTo(parsedTargetValue);

                // NotEqualTo appears in both the less and the greater branch, so it passes on
                // either side and fails only when the result is 0.
                if (Comparer == Comparer.LessThan || Comparer == Comparer.LessThanOrEqualTo || Comparer == Comparer.NotEqualTo)
                {
                    if (result == -1)
                    {
                        return true;
                    }
                }
                if (Comparer == Comparer.GreaterThan || Comparer == Comparer.GreaterThanOrEqualTo || Comparer == Comparer.NotEqualTo)
                {
                    if (result == 1)
                    {
                        return true;
                    }
                }
                if (Comparer == Comparer.LessThanOrEqualTo || Comparer == Comparer.GreaterThanOrEqualTo || Comparer == Comparer.EqualTo)
                {
                    if (result == 0)
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (FormatException)
            {
                // A value on either side that cannot be parsed counts as a failed condition for
                // that line, so it is reported instead of thrown.
                return false;
            }
            catch (Exception ex) when (ex is InvalidCastException || ex is ArgumentNullException)
            {
                // A null value on either side cannot become a value type (TimeSpan.Parse throws
                // ArgumentNullException for it), so the line fails the same way.
                return false;
            }
            catch (Exception ex)
            {
                // Any other exception is logged with both values and rethrown out of
                // ValidateAsync.
                Log.Error(ex, $"Failed to detect condition is generic for type '{clrType}' with value '{value ?? "NULL"}' and target value '{targetValue ?? "NULL"}'");
                throw;
            }
        }

        private static IComparable ParseStringValue(Type clrType, string value, System.Globalization.CultureInfo cultureInfo)
        {
            // TimeSpan does not implement IConvertible, so Convert.ChangeType cannot produce it
            // and it is parsed directly; this overload takes no culture.
            if (clrType == typeof(TimeSpan))
            {
                return TimeSpan.Parse(value);
            }

            // The 'as' cast yields null for a type that is not IComparable.
            return Convert.ChangeType(value, clrType, cultureInfo) as IComparable;
        }

        /// <summary>
        /// Decimal fields compare as double. Any FieldTypeEnum value not listed throws
        /// ArgumentOutOfRangeException, and since this runs before the loop, no line is checked.
        /// </summary>
        private Type GetClrType(FieldTypeEnum type)
        {
            switch (type)
            {
                case FieldTypeEnum.DateTime:
                    return typeof(DateTime);

                case FieldTypeEnum.Decimal:
                    return typeof(double);

                case FieldTypeEnum.Integer:
                    return typeof(int);

                case FieldTypeEnum.String:
                    return typeof(string);

                case FieldTypeEnum.TimeSpan:
                    return typeof(TimeSpan);

                default:
                    throw new ArgumentOutOfRangeException(nameof(type));
            }
        }

        public override async Task<IEnumerable<Catel.Data.IValidationResult>> ValidateSchemeAsync()
        {
            var validationResults = new List<Catel.Data.IValidationResult>();

            // A fixed-value condition has nothing to check in the scheme.
            if (string.IsNullOrWhiteSpace(FieldName))
            {
                return validationResults;
            }

            var entity = ParentField.Entity;
            // True when no field of the entity has exactly this name (ordinal, case-sensitive),
            // which includes an entity with no fields at all.
            var isFieldMissing = entity.Fields.All(x => !string.Equals(x.Name, FieldName));
            if (isFieldMissing)
            {
                // There is no run context at scheme time, so null is passed together with the
                // parent field.
                validationResults.Add(CreateValidationMessage(null, ParentField, $"Field '{FieldName}' must be defined in {entity.EntityName} entity"));
            }

            return validationResults;
        }

        #endregion
    }
}
