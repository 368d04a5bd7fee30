/*
 * Builds a one-line count of the business rules a validation context ran, counting each distinct
 * rule tag once.
 */
using System;
using System.Linq;
using Catel.Data;

namespace Brireren.Services
{
    public class ValidationSummaryService : IValidationSummaryService
    {
        public string GetShortSummary(IValidationContext validationContext)
        {
            var totalRulesRun = validationContext.GetBusinessRuleValidations().Select(x => x.Tag).Distinct().Count();
            // Zero rules give an empty string; results tagged X, X and Y give Total Rules: 2 with
            // the timing appended.
            if (totalRulesRun != 0)
            {
                return $"Total Rules: {totalRulesRun} ({TimeSpan.FromTicks(validationContext.LastModifiedTicks).Milliseconds} ms)";
            }

            return string.Empty;
        }
    }
}
