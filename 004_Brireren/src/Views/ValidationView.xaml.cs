/*
 * Code-behind for the validation issue list; it only loads its XAML, and the list's behaviour
 * lives in its view model.
 */
namespace Brireren.Views
{
    using Brireren.ViewModels;
    using Catel.Windows.Controls;
    using Catel.Windows.Markup;
    using Catel.MVVM.Views;

    /// <summary>
    /// Interaction logic for ValidationView.xaml
    /// </summary>
    public sealed partial class ValidationView : UserControl
    {
        public ValidationView()
        {
            InitializeComponent();
        }
    }
}
