/*
 * Account user control that loads its markup and then reports the view to analytics without
 * awaiting the returned task.
 */
namespace Brireren.Views
{
    using System.Windows;
    using Orc.Analytics;
    using Catel.Windows.Controls;

    public partial class AccountView : UserControl
    {
        #region Constructors
        public AccountView()
            : base()
        {
            InitializeComponent();

            this.TrackViewForAnalyticsAsync();
        }
        #endregion
    }
}
