/*
 * Catel data window in Custom mode, so it shows no standard buttons; its content comes from the
 * XAML.
 */
using Catel.Windows;

namespace Brireren.Views
{
    public partial class ProgressReportingWindow : DataWindow
    {
        #region Constructors
        public ProgressReportingWindow()
            : base(DataWindowMode.Custom)
        {
            InitializeComponent();
        }
        #endregion
    }
}
