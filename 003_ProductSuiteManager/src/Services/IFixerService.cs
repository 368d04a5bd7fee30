/*
 * Validates and fixes products and lists the fixers it has. Separate events are named for the
 * start and end of validation and of fixing; only ProductValidated uses its own argument type,
 * while the others carry the product.
 */
namespace ProductSuiteManager.Services
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Catel.Data;
    using ProductSuiteManager.Fixers;

    public interface IFixerService
    {
        event EventHandler<ProductValidatedEventArgs> ProductValidated;

        event EventHandler<ProductEventArgs> ProductValidating;

        event EventHandler<ProductEventArgs> ProductFixed;

        event EventHandler<ProductEventArgs> ProductFixing;

        IEnumerable<IFixer> GetAvailableFixers();

        Task<IValidationContext> ValidateAsync(Product product);

        Task FixAsync(Product product);
    }
}
