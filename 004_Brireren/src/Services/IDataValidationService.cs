/*
 * Validates a directory asynchronously, optionally with a fallback resource name; the validation
 * context may be null.
 */
namespace Brireren.Services
{
    using System.Threading.Tasks;

    using Catel.Data;

    public interface IDataValidationService
    {
        Task<IValidationContext?> ValidateAsync(string directory);
        Task<IValidationContext?> ValidateAsync(string directory, string fallbackResourceName);
    }
}
