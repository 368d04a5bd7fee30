/*
 * Log window with custom buttons that takes a LogViewModel; the parameterless constructor passes
 * null to the base window.
 */
namespace Brireren.Views
{
    using Catel.Windows;
    using Brireren.ViewModels;

    public partial class LogWindow : DataWindow
    {
        #region Constructors
        public LogWindow()
            : this(null)
        {
        }

        public LogWindow(LogViewModel viewModel)
            : base(viewModel, DataWindowMode.Custom)
        {
            InitializeComponent();
        }
        #endregion
    }
}
