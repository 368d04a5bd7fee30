/*
 * Code-behind for a Catel user control that puts a web browser into silent mode after it
 * navigates.
 */
using Catel.Windows.Controls;
using ProductSuiteManager.Controls;

namespace ProductSuiteManager.Views
{
    public partial class ApplyActionsView : UserControl
    {
        #region Constructors
        public ApplyActionsView()
        {
            InitializeComponent();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Senders that are not a WPF WebBrowser are ignored; silent mode is set again on every
        /// navigation.
        /// </summary>
        private void OnWebBrowserNavigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            if (sender is System.Windows.Controls.WebBrowser webBrowser)
            {
                WebBrowserUtility.SetSilent(webBrowser, true);
            }
        }
        #endregion
    }
}
