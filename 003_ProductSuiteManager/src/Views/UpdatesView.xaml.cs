/*
 * Hosts the updates view, and its constructor only loads the markup.
 */
namespace ProductSuiteManager.Views
{
    public partial class UpdatesView
    {
        public UpdatesView()
        {
            InitializeComponent();
        }
    }
}
