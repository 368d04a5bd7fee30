/*
 * Loads the product-selection view's markup and registers the view for analytics tracking when it
 * is constructed.
 */
using Orc.Analytics;

namespace ProductSuiteManager.Views
{
    public partial class SelectProductsView
    {
        public SelectProductsView()
        {
            InitializeComponent();

            this.TrackViewForAnalyticsAsync();
        }
    }
}
