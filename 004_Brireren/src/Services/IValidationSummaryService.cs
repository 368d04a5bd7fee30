/*
 * Gives a short text summary of a validation context.
 */
namespace Brireren.Services
{
    using Catel.Data;

    public interface IValidationSummaryService
    {
        string GetShortSummary(IValidationContext validationContext);
    }
}
