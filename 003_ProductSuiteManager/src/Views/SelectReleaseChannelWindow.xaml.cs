/*
 * Opens the release-channel selection as a Catel data window in Close mode and loads its markup.
 */
using Catel.Windows;

namespace ProductSuiteManager.Views
{
    public partial class SelectReleaseChannelWindow
    {
        public SelectReleaseChannelWindow()
            : base(DataWindowMode.Close)
        {
            InitializeComponent();
        }
    }
}
