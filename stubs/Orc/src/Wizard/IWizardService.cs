// Stand-in for Orc.Wizard's wizard service, written for this project; holds only the members the project calls.
using System.Threading.Tasks;

namespace Orc.Wizard
{
    public interface IWizardService
    {
        /// <summary>
        /// Shows the wizard; true when it was finished, false when it was cancelled.
        /// </summary>
        Task<bool?> ShowWizardAsync(IWizard wizard);
    }
}
