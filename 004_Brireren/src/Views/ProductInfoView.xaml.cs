/*
 * Catel user control code-behind whose constructor only loads the XAML markup, so every element
 * and binding of this view is defined in that markup.
 */
using Catel;
using Catel.IoC;
using Catel.Logging;
using Catel.MVVM.Views;
using Catel.Windows.Controls;
using Catel.Windows.Interactivity;
using Brireren.ViewModels;
using Orc.Theming;

namespace Brireren.Views
{
    public partial class ProductInfoView : UserControl
    {
        #region Constructors
        public ProductInfoView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
