/*
 * Activates an existing application instance, optionally by instance name, returning a bool.
 */
namespace Brireren.Services
{
    public interface IApplicationInstanceCheckerService
    {
        bool ActivateExistingInstance();
        bool ActivateExistingInstance(string applicationInstanceName);
    }
}
