/*
 * Event data naming the product an event concerns; the product can be reassigned.
 */
using System;

namespace ProductSuiteManager.Services
{
    public class ProductEventArgs : EventArgs
    {
        public ProductEventArgs(Product product)
        {
            Product = product;
        }

        public Product Product { get; set; }
    }
}
