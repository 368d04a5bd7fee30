// Stand-in for Orc.ProjectManagement, written for this project; holds only the members the project calls.
using System.IO;
using System.Threading.Tasks;
using Catel.Data;

namespace Orc.ProjectManagement
{
    /// <summary>
    /// Accepts every project; only a location that exists neither as file nor as folder cannot start loading.
    /// </summary>
    public class EmptyProjectValidator : IProjectValidator
    {
        public Task<bool> CanStartLoadingProjectAsync(string location)
            => Task.FromResult(!string.IsNullOrWhiteSpace(location) && (File.Exists(location) || Directory.Exists(location)));

        public Task<IValidationContext> ValidateProjectBeforeLoadingAsync(string location) => Task.FromResult<IValidationContext>(new ValidationContext());

        public Task<IValidationContext> ValidateProjectAsync(IProject project) => Task.FromResult<IValidationContext>(new ValidationContext());
    }
}
