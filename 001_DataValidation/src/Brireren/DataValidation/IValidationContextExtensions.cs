/*
 * Sorts mixed validation results into a Catel validation context by interface. The Add overload
 * used depends on the interface each result is cast to.
 */
using Catel;
using Catel.Data;

namespace Brireren.DataValidation
{
    public static class IValidationContextExtensions
    {
        /// <summary>
        /// Adds the specified validation results to the validation context, automatically detecting the correct type.
        /// </summary>
        /// <param name="validationContext">The validation context.</param>
        /// <param name="validationResults">The validation results.</param>
        public static void AddValidationResults(this IValidationContext validationContext, params IValidationResult[] validationResults)
        {
            foreach (var validationResult in validationResults)
            {
                // A result that implements both interfaces is added through both overloads. A
                // result that implements neither is dropped without notice.
                var fieldValidationResult = validationResult as IFieldValidationResult;
                if (fieldValidationResult is not null)
                {
                    validationContext.Add(fieldValidationResult);
                }

                var businessValidationResult = validationResult as IBusinessRuleValidationResult;
                if (businessValidationResult is not null)
                {
                    validationContext.Add(businessValidationResult);
                }
            }
        }
    }
}
