/*
 * Reports license state: license info, which may be null and can be forced to update, plus flags
 * for validity and download success.
 */
namespace Brireren.Services
{
    using System.Threading.Tasks;

    using Orc.LicenseManager;

    /// <summary>
    /// Application license service responsible for calculating the actual license state.
    /// </summary>
    public interface IApplicationLicenseService
    {
        Task<LicenseInfo?> GetLicenseInfoAsync(bool forceUpdate = false);

        bool IsLicenseValid();

        bool IsLicenseDownloadSucceeded();
    }
}
