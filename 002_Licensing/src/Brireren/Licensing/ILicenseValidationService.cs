/*
 * The program's licence check: run at start, on the local network, and asked for the licence's
 * expiration date.
 */
using System;
using System.Threading.Tasks;

namespace Brireren.Licensing
{
    public interface ILicenseValidationService
    {
        Task CheckLicenseAsync();

        Task CheckLicenseOnLocalNetworkAsync();

        DateTime GetLicenseExpirationDateTime();
    }
}
