/*
 * Why a project's unsaved changes are being checked; it shapes the question asked.
 */
namespace Brireren.Services
{
    public enum SaveChangesReason
    {
        Closing,
        Refreshing
    }
}
