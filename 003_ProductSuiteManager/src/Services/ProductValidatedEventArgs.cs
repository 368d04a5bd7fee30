/*
 * Event data extending the product event with the validation context produced for that product.
 */
using Catel.Data;

namespace ProductSuiteManager.Services
{
    public class ProductValidatedEventArgs : ProductEventArgs
    {
        public ProductValidatedEventArgs(Product product, IValidationContext validationContext) : base(product)
        {
            ValidationContext = validationContext;
        }

        public IValidationContext ValidationContext { get; set; }
    }
}
