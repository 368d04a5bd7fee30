/*
 * Registers the main view for analytics when it is constructed and, once it is loaded, hooks its
 * parent window's Closing event so that the window's size is saved as the window closes.
 */
using System.ComponentModel;
using System.Windows;
using Orc.Analytics;
using Orc.Controls;
using Orchestra;

namespace ProductSuiteManager.Views
{
    public partial class MainView
    {
        public MainView()
        {
            InitializeComponent();

            this.TrackViewForAnalyticsAsync();
        }

        protected override async void OnLoaded(System.EventArgs e)
        {
            base.OnLoaded(e);

            var window = this.GetParentWindow();
            // With no parent window found, nothing is hooked and no size is saved on close.
            if (window is not null)
            {
                window.Closing += OnWindowClosing;
            }
        }

        private void OnWindowClosing(object? sender, CancelEventArgs e)
        {
            if (sender is not Window window)
            {
                return;
            }

            window.SaveWindowSize();
        }
    }
}
