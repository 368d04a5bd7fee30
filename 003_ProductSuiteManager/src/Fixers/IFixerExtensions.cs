/*
 * Decides whether a fixer should run on a product: only when CanFix holds and its validation
 * reports at least one warning or error, so a clean validation skips the fix.
 */
using System.Threading.Tasks;
using Catel;

namespace ProductSuiteManager.Fixers
{
    internal static class IFixerExtensions
    {
        #region Methods
        public static async Task<bool> ShouldFixAsync(this IFixer fixer, Product product)
        {
            Argument.IsNotNull(() => fixer);
            Argument.IsNotNull(() => product);

            if (!fixer.CanFix(product))
            {
                return false;
            }

            var context = await fixer.ValidateAsync(product);
    
            return context.HasWarnings || context.HasErrors;
        }
        #endregion
    }
}
