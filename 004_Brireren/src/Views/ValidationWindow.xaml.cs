/*
 * Hosts ValidationViewModel in a DataWindow with its own button row: Open, Copy and Close. The
 * window's height is then limited through Orchestra's SetMaximumHeight.
 */
namespace Brireren.Views
{
    using System.Windows;
    using Brireren.ViewModels;
    using Catel.Windows;
    using Catel.MVVM.Views;
    using Orchestra;

    public partial class ValidationWindow : DataWindow
    {
        public ValidationWindow() : this(null)
        {

        }

        public ValidationWindow(ValidationViewModel viewModel)
            : base(viewModel, DataWindowMode.Custom)
        {
            // Custom mode shows only buttons added here; Open and Copy take localized captions,
            // and their second argument is the name "Open" or "Copy".
            AddCustomButton(new DataWindowButton(Catel.LanguageHelper.GetString("Controls_ValidationContextControl_Open"), "Open"));
            AddCustomButton(new DataWindowButton(Catel.LanguageHelper.GetString("Controls_ValidationContextControl_Copy"), "Copy"));
            // Close is wired to the window's OK handlers, so closing follows the OK path and is
            // enabled only when OnOkCanExecute allows it.
            AddCustomButton(DataWindowButton.FromAsync(Catel.LanguageHelper.GetString("Close"), OnOkExecuteAsync, OnOkCanExecute));

            InitializeComponent();

            this.SetMaximumHeight();
        }
    }
}
