// Stand-in for Orc.LicenseManager's network licence service, written for this project; holds only
// the members the project calls. It validates the local licence on the interval it is given; no
// other machine is asked, so only this computer counts as a user.
using System;
using System.Collections.Generic;
using System.Threading;
using Catel.Logging;

namespace Orc.LicenseManager
{
    /// <summary>
    /// Builds a result that counts only this machine and user, with the maximum read from a
    /// MaximumConcurrentUsers value of the loaded licence; Initialize repeats that check on a
    /// timer, and NetworkValidationHelper closes the application on an invalid result.
    /// </summary>
    public class NetworkLicenseUsage
    {
        public string ComputerId { get; set; }

        public string UserName { get; set; }
    }

    public class NetworkValidationResult
    {
        public int MaximumConcurrentUsers { get; set; }

        public List<NetworkLicenseUsage> CurrentUsers { get; } = new List<NetworkLicenseUsage>();

        public bool IsValid => CurrentUsers.Count <= MaximumConcurrentUsers;
    }

    public class NetworkValidatedEventArgs : EventArgs
    {
        public NetworkValidatedEventArgs(NetworkValidationResult validationResult)
        {
            ValidationResult = validationResult;
        }

        public NetworkValidationResult ValidationResult { get; }
    }

    public interface INetworkLicenseService
    {
        event EventHandler<NetworkValidatedEventArgs> Validated;

        void Initialize(TimeSpan pollingInterval);

        NetworkValidationResult ValidateLicense();
    }

    public class NetworkLicenseService : INetworkLicenseService, IDisposable
    {
        private readonly ILicenseService _licenseService;
        private Timer _timer;

        public NetworkLicenseService(ILicenseService licenseService)
        {
            _licenseService = licenseService;
        }

        public event EventHandler<NetworkValidatedEventArgs> Validated;

        public void Initialize(TimeSpan pollingInterval)
        {
            _timer?.Dispose();
            _timer = new Timer(_ => ValidateLicense(), null, pollingInterval, pollingInterval);
        }

        public NetworkValidationResult ValidateLicense()
        {
            var result = new NetworkValidationResult();
            result.CurrentUsers.Add(new NetworkLicenseUsage { ComputerId = Environment.MachineName, UserName = Environment.UserName });

            var license = _licenseService.LoadExistingLicense();
            if (!string.IsNullOrWhiteSpace(license))
            {
                foreach (var value in _licenseService.LoadXmlFromLicense(license))
                {
                    // When no licence loads or it lacks this value, the maximum stays 0, so the
                    // one counted user makes IsValid false.
                    if (string.Equals(value.Name, "MaximumConcurrentUsers", StringComparison.OrdinalIgnoreCase) && int.TryParse(value.Value, out var maximum))
                    {
                        result.MaximumConcurrentUsers = maximum;
                    }
                }
            }

            Validated?.Invoke(this, new NetworkValidatedEventArgs(result));
            return result;
        }

        public void Dispose() => _timer?.Dispose();
    }

    public static class NetworkValidationHelper
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(NetworkValidationHelper));

        public static void DefaultNetworkLicenseServiceValidationHandler(object sender, NetworkValidatedEventArgs e)
        {
            if (e.ValidationResult.IsValid)
            {
                return;
            }

            Log.Error("The licence allows {0} concurrent users, {1} are using it; the application is closed",
                e.ValidationResult.MaximumConcurrentUsers, e.ValidationResult.CurrentUsers.Count);
            ShutdownApplication();
        }

        private static void ShutdownApplication()
        {
            var application = System.Windows.Application.Current;
            if (application is null)
            {
                Environment.Exit(-1);
                return;
            }

            application.Dispatcher.Invoke(() => application.Shutdown());
        }
    }
}
