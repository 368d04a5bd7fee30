using Catel.Threading;
using Orc.LicenseManager;
using System;
using System.Threading.Tasks;

namespace Brireren.Licensing
{
    /// <summary>
    /// License validation service that doesn't check a license. For testing or development purposes ONLY.
    /// </summary>
    public class NoLicenseValidationService : ILicenseValidationService
    {
        public Task CheckLicenseAsync()
        {
            return TaskHelper.Completed;
        }

        public Task CheckLicenseOnLocalNetworkAsync()
        {
            return TaskHelper.Completed;
        }

        public DateTime GetLicenseExpirationDateTime()
        {
            return DateTime.MaxValue;
        }
    }
}
