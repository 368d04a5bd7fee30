/*
 * Adds no behaviour of its own; it only gives scheme and table-level messages a separate type from
 * row-level field messages.
 */
using Catel.Data;

namespace Brireren.DataValidation
{
    public class BusinessRuleValidationMessage : BusinessRuleValidationResult
    {
        /// <summary>
        /// The message format and its arguments are passed unchanged to the base result.
        /// </summary>
        public BusinessRuleValidationMessage(ValidationResultType validationResultType, string messageFormat, params object[] args)
            : base(validationResultType, messageFormat, args)
        {

        }
    }
}
