/*
 * Account licence window that loads its markup and then reports the view to analytics without
 * awaiting the call.
 */
namespace Brireren.Views
{
    using System.Windows;
    using Orc.Analytics;
    using Catel.Windows;

    public partial class AccountLicenseWindow : DataWindow
    {
        #region Constructors
        public AccountLicenseWindow()
            : base()
        {
            InitializeComponent();

            this.TrackViewForAnalyticsAsync();
        }
        #endregion
    }
}
