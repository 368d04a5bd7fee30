/*
 * Settings window that takes its SettingsViewModel from the caller, loads its markup and registers
 * itself for analytics tracking. The parameterless constructor takes the same path with a null
 * view model.
 */
using Catel.Windows;
using Orc.Analytics;
using ProductSuiteManager.ViewModels;

namespace ProductSuiteManager.Views
{
    public partial class SettingsWindow
    {
        public SettingsWindow()
            : this(null!)
        {
        }

        public SettingsWindow(SettingsViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();

            this.TrackViewForAnalyticsAsync();
        }
    }
}
