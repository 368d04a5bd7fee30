/*
 * Code-behind for the account ribbon view, which only loads its XAML-defined content.
 */
namespace Brireren.Views
{
    using Catel.Windows.Controls;

    public partial class AccountRibbonView : UserControl
    {
        public AccountRibbonView()
        {
            InitializeComponent();
        }
    }
}
