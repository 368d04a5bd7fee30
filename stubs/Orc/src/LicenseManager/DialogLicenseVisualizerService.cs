// Stand-in for Orc.LicenseManager's dialog licence visualizer, written for this project; holds only the members the project calls.
// Shows the licence information and the state of the current licence in a plain WPF dialog.
using System.Windows;
using System.Windows.Controls;

namespace Orc.LicenseManager
{
    public class DialogLicenseVisualizerService : ILicenseVisualizerService
    {
        private readonly ILicenseInfoService _licenseInfoService;
        private readonly ILicenseService _licenseService;

        public DialogLicenseVisualizerService(ILicenseInfoService licenseInfoService, ILicenseService licenseService)
        {
            _licenseInfoService = licenseInfoService;
            _licenseService = licenseService;
        }

        public void ShowLicense()
        {
            var licenseInfo = _licenseInfoService.GetLicenseInfo();
            var hasLicense = !string.IsNullOrWhiteSpace(_licenseService.LoadExistingLicense());

            var panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(new TextBlock { Text = licenseInfo.Text ?? string.Empty, TextWrapping = TextWrapping.Wrap });
            panel.Children.Add(new TextBlock { Text = hasLicense ? "A valid licence is installed." : "No valid licence is installed.", Margin = new Thickness(0, 8, 0, 0) });

            var window = new Window
            {
                Title = licenseInfo.Title ?? "License",
                Content = panel,
                SizeToContent = SizeToContent.WidthAndHeight,
                MaxWidth = 600,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current?.MainWindow
            };

            window.ShowDialog();
        }
    }
}
