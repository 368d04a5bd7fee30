/*
 * Code-behind for the info view; it only loads the markup.
 */
namespace Brireren.Views
{
    public partial class InfoView
    {
        public InfoView()
        {
            InitializeComponent();
        }
    }
}
