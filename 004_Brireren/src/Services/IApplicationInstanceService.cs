/*
 * Contract with paired Lock and Unlock calls for the application instance.
 */
namespace Brireren.Services
{
    public interface IApplicationInstanceService
    {
        void Lock();

        void Unlock();
    }
}
