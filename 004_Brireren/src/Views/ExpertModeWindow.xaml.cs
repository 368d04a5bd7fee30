/*
 * Expert mode window with the default DataWindow buttons; the code only loads its markup.
 */
namespace Brireren.Views
{
    using System.Windows;
    using Catel.Windows;

    public partial class ExpertModeWindow : DataWindow
    {
        #region Constructors
        public ExpertModeWindow()
            : base()
        {
            InitializeComponent();
        }
        #endregion
    }
}
