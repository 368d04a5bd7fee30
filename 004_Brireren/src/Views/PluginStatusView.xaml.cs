/*
 * Catel user control code-behind whose constructor only loads the content defined in its XAML.
 */
using Catel.Windows.Controls;

namespace Brireren.Views
{
    public partial class PluginStatusView : UserControl
    {
        #region Constructors
        public PluginStatusView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
