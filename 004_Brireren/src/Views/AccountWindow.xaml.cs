/*
 * Account window with only a Close button; after loading its markup it reports the view to
 * analytics without awaiting the call.
 */
namespace Brireren.Views
{
    using System.Windows;
    using Orc.Analytics;
    using Catel.Windows;

    public partial class AccountWindow : DataWindow
    {
        #region Constructors
        public AccountWindow()
            : base(DataWindowMode.Close)
        {
            InitializeComponent();

            this.TrackViewForAnalyticsAsync();
        }
        #endregion
    }
}
