/*
 * Code-behind for the field types window, which hands a FieldTypesViewModel to its base window.
 */
namespace Brireren.Views
{
    using Brireren.ViewModels;
    using Catel.Windows;

    public sealed partial class FieldTypesWindow
    {
        #region Constructors
        /// <summary>
        /// Builds the content without a view model.
        /// </summary>
        public FieldTypesWindow()
            : base(null)
        {
            InitializeComponent();
        }

        public FieldTypesWindow(FieldTypesViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
        }
        #endregion
    }
}
