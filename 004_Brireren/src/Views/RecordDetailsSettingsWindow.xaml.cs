/*
 * Catel data window in Close mode, which offers only a close button; the rest of the window is
 * defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Catel.Windows;

namespace Brireren.Views
{
    public partial class RecordDetailsSettingsWindow : DataWindow
    {
        #region Constructors
        public RecordDetailsSettingsWindow()
            : base(DataWindowMode.Close)
        {
            InitializeComponent();
        }
        #endregion
    }
}
