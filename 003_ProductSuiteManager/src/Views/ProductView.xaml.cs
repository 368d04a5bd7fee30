/*
 * Hosts the product view, and its constructor only loads the markup.
 */
namespace ProductSuiteManager.Views
{
    public partial class ProductView
    {
        public ProductView()
        {
            InitializeComponent();
        }
    }
}
