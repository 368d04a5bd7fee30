/*
 * Extension helpers that run the fixer service over several products in turn, each awaited before
 * the next starts.
 */
using System.Threading.Tasks;
using Catel;
using Catel.Data;

namespace ProductSuiteManager.Services
{
    internal static class IFixerServiceExtensions
    {
        /// <summary>
        /// Validates the products, collects the context and merges the validation context together.
        /// </summary>
        /// <param name="fixerService">The fixer service.</param>
        /// <param name="products">The products.</param>
        /// <returns>Task that will contain the validation context.</returns>
        public static async Task<IValidationContext> ValidateAsync(this IFixerService fixerService, params Product[] products)
        {
            Argument.IsNotNull(() => fixerService);

            var compoundValidationContext = new ValidationContext();

            // Products are handled in order. An empty array returns an empty context, while a null
            // array throws here because only the service was checked.
            foreach (var product in products)
            {
                var validationContext = await fixerService.ValidateAsync(product);
                if (validationContext is not null)
                {
                    // Null contexts are skipped, and the true flag makes the merge add this
                    // product's results without removing those gathered from earlier products.
                    compoundValidationContext.SynchronizeWithContext(validationContext, true);
                }
            }

            return compoundValidationContext;
        }

        /// <summary>
        /// Fixes the issues of the given products.
        /// </summary>
        /// <param name="fixerService">The fixer service.</param>
        /// <param name="products">The products.</param>
        /// <returns>Task.</returns>
        public static async Task FixAsync(this IFixerService fixerService, params Product[] products)
        {
            Argument.IsNotNull(() => fixerService);

            // An exception from one product stops the loop and leaves later products unfixed.
            foreach (var product in products)
            {
                await fixerService.FixAsync(product);
            }
        }
    }
}
