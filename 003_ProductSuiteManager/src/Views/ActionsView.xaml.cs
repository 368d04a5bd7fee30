/*
 * Code-behind for a Catel user control; the constructor only loads its XAML-defined content.
 */
namespace ProductSuiteManager.Views
{
    using Catel.Windows.Controls;

    public partial class ActionsView : UserControl
    {
        #region Constructors
        public ActionsView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
