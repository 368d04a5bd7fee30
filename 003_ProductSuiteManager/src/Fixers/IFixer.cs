/*
 * Defines one repair routine. It reports whether it applies to a product, validates that product
 * into a validation context, and fixes it, returning a FixerResult.
 */
namespace ProductSuiteManager.Fixers
{
    using System.Threading.Tasks;
    using Catel.Data;

    public interface IFixer
    {
        string Name { get; }

        string Description { get; }

        bool CanFix(Product product);

        Task<IValidationContext> ValidateAsync(Product product);

        Task<FixerResult> FixAsync(Product product);
    }
}
