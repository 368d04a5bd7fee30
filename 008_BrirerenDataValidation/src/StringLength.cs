/*
 * Checks the length of each string value against optional minimum, maximum and exact limits, where
 * a null limit turns its check off. ValidateAsync first throws if the field is not a string or if
 * ExactLength is combined with MinLength or MaxLength, so a bad configuration fails before any
 * line is read. Each value, passed through the field's GetValue, then goes through the three
 * checks, and every failing check adds its own message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Catel;
using Catel.Logging;

namespace Brireren.DataValidation
{
    public class StringLength : ValidationRule
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(StringLength));

        /// <summary>
        /// Bounds are inclusive: with MinLength 3 and MaxLength 5, 'ab' and 'abcdef' are reported,
        /// while 'abc' and 'abcde' pass.
        /// </summary>
        public int? MinLength { get; set; }
        public int? MaxLength { get; set; }
        public int? ExactLength { get; set; }
        public override string Name { get => "StringLength"; }

        public override async Task<List<FieldValidationMessage>> ValidateAsync(RuleValidationContext validationContext)
        {
            var results = new List<FieldValidationMessage>();
            // These checks throw instead of returning messages, so a misconfigured rule ends the
            // whole call.
            ValidateFieldType(validationContext.Field);
            ValidateAttributes();

            var values = validationContext.Data[validationContext.EntityName].GetFieldValues(validationContext.Field.Name)
                .Select(lineValue => validationContext.Field.GetValue(lineValue));
            foreach (var item in values)
            {
                // The limit is checked per line, so one line may still add all of its messages.
                if (!CanContinueValidating(results, validationContext))
                {
                    break;
                }

                foreach (var validationResult in ValidateLength(validationContext, item))
                {
                    results.Add(validationResult);
                }
            }

            return results;
        }
        /// <summary>
        /// Lazily yields up to three messages in the fixed order min, max, exact; because of
        /// ValidateAttributes, exact never appears together with the other two.
        /// </summary>
        private IEnumerable<FieldValidationMessage> ValidateLength(RuleValidationContext validationContext, LineValue lineValue)
        {
            FieldValidationMessage validationResult;
            validationResult = ValidateMinLength(validationContext, lineValue);
            if (validationResult != null)
            {
                yield return validationResult;
            }

            validationResult = ValidateMaxLength(validationContext, lineValue);
            if (validationResult != null)
            {
                yield return validationResult;
            }

            validationResult = ValidateExactLength(validationContext, lineValue);
            if (validationResult != null)
            {
                yield return validationResult;
            }
        }

        private FieldValidationMessage ValidateExactLength(RuleValidationContext validationContext, LineValue lineValue)
        {
            if (ExactLength == null || lineValue.Value.Length == ExactLength)
            {
                return null;
            }

            // The value and limit are passed as format arguments to CreateValidationMessage
            // instead of being interpolated.
            return CreateValidationMessage(validationContext, lineValue.Line, "Value '{0}' must be exactly {1} characters long", lineValue.Value, ExactLength);
        }

        private FieldValidationMessage ValidateMaxLength(RuleValidationContext validationContext, LineValue lineValue)
        {
            if (MaxLength == null || lineValue.Value.Length <= MaxLength)
            {
                return null;
            }

            return CreateValidationMessage(validationContext, lineValue.Line, "Value '{0}' must be shorter than {1} characters", lineValue.Value, MaxLength);
        }

        private FieldValidationMessage ValidateMinLength(RuleValidationContext validationContext, LineValue lineValue)
        {
            if (MinLength == null || lineValue.Value.Length >= MinLength)
            {
                return null;
            }

            return CreateValidationMessage(validationContext, lineValue.Line, "Value '{0}' must be longer than {1} characters", lineValue.Value, MinLength);
        }

        private static void ValidateFieldType(Field field)
        {
            if (field.Type != FieldTypeEnum.String)
            {
                // Any non-string field type throws, whichever limits are set.
                throw Log.ErrorAndCreateException<Exception>($"{nameof(StringLength)} validation can only be used with the 'string' type");
            }
        }

        /// <summary>
        /// MinLength and MaxLength may be combined; only ExactLength excludes them.
        /// </summary>
        private void ValidateAttributes()
        {
            if (ExactLength != null)
            {
                if (MinLength != null)
                {
                    throw Log.ErrorAndCreateException<Exception>($"{nameof(StringLength)}: {nameof(ExactLength)} and {nameof(MinLength)} validation rules cannot be used simultaneously");
                }
            }

            if (ExactLength != null)
            {
                if (MaxLength != null)
                {
                    throw Log.ErrorAndCreateException<Exception>($"{nameof(StringLength)}: {nameof(ExactLength)} and {nameof(MaxLength)} validation rules cannot be used simultaneously");
                }
            }
        }
    }
}
