// Stand-in for Orc.ProjectManagement, written for this project; holds only the members the project calls.
using System.Threading.Tasks;
using Catel.Data;

namespace Orc.ProjectManagement
{
    public interface IProjectValidator
    {
        Task<bool> CanStartLoadingProjectAsync(string location);

        Task<IValidationContext> ValidateProjectBeforeLoadingAsync(string location);

        Task<IValidationContext> ValidateProjectAsync(IProject project);
    }
}
