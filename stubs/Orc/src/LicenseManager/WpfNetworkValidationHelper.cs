// Stand-in for Orc.LicenseManager's WPF network validation helper, written for this project; holds only the members the project calls.
// When more users share the licence than it allows, the user is told so and the application closes.
using System.Threading.Tasks;
using System.Windows;
using Catel.Logging;

namespace Orc.LicenseManager
{
    public static class WpfNetworkValidationHelper
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(WpfNetworkValidationHelper));

        public static async Task DefaultNetworkLicenseServiceValidationHandlerAsync(object sender, NetworkValidatedEventArgs e)
        {
            if (e.ValidationResult.IsValid)
            {
                return;
            }

            var message = $"The licence allows {e.ValidationResult.MaximumConcurrentUsers} concurrent users, {e.ValidationResult.CurrentUsers.Count} are using it. The application will now close.";
            Log.Error(message);

            var application = Application.Current;
            if (application is null)
            {
                return;
            }

            await application.Dispatcher.InvokeAsync(() =>
            {
                MessageBox.Show(message, "Licence", MessageBoxButton.OK, MessageBoxImage.Error);
                application.Shutdown();
            });
        }
    }
}
