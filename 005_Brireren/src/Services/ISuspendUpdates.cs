/*
 * Paired calls that pause and then resume update handling.
 */
namespace Brireren.Services
{
    public interface ISuspendUpdates
    {
        void SuspendUpdates();
        void ResumeUpdates();
    }
}
