/*
 * Command line window with custom buttons: one bound to the CreateShortcut command, and Close,
 * which runs the window's OK handling and its can-execute check.
 */
namespace Brireren.Views
{
    using System.Windows;
    using Catel.Windows;

    public partial class CommandLineWindow : DataWindow
    {
        #region Constructors
        public CommandLineWindow()
            : base(DataWindowMode.Custom)
        {
            AddCustomButton(new DataWindowButton("Create shortcut", "CreateShortcut"));
            AddCustomButton(DataWindowButton.FromAsync("Close", OnOkExecuteAsync, OnOkCanExecute));

            InitializeComponent();
        }
        #endregion
    }
}
