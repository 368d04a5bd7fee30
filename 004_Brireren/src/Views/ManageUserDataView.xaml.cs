/*
 * User control for managing user data; the code only loads its markup.
 */
namespace Brireren.Views
{
    using Catel.Windows.Controls;

    public partial class ManageUserDataView : UserControl
    {
        public ManageUserDataView()
        {
            InitializeComponent();
        }
    }
}
