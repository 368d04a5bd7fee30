/*
 * Hosts the status bar view, and its constructor only loads the markup.
 */
namespace ProductSuiteManager.Views
{
    public partial class StatusBarView
    {
        public StatusBarView()
        {
            InitializeComponent();
        }
    }
}
