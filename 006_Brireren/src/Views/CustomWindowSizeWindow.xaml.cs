/*
 * Code-behind for the custom window-size dialog, a Catel window built with a view model from the
 * caller. The parameterless constructor passes null to the base window in place of a view model.
 */
namespace Brireren.Views
{
    using Catel.Windows;
    using Brireren.ViewModels;

    /// <summary>
    /// Interaction logic for CustomWindowSizeWindow.xaml
    /// </summary>
    public sealed partial class CustomWindowSizeWindow
    {
        public CustomWindowSizeWindow()
            : this(null)
        {
        }

        public CustomWindowSizeWindow(CustomWindowSizeViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
