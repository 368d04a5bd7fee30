/*
 * Creates the first-run wizard, returning a wizard or null.
 */
namespace Brireren.Services
{
    using Orc.Wizard;

    public interface IFirstRunService
    {
        IWizard? CreateWizard();
    }
}
