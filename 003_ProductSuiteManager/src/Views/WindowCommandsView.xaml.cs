/*
 * Hosts the window commands view, and its constructor only loads the markup.
 */
namespace ProductSuiteManager.Views
{
    public partial class WindowCommandsView
    {
        public WindowCommandsView()
        {
            InitializeComponent();
        }
    }
}
