// Stand-in for Orc.ProjectManagement, written for this project; holds only the members the project calls.
using System.Threading.Tasks;

namespace Orc.ProjectManagement
{
    public interface IInitialProjectLocationService
    {
        Task<string> GetInitialProjectLocationAsync();
    }

    /// <summary>
    /// The default: no project is loaded at start.
    /// </summary>
    public class EmptyInitialProjectLocationService : IInitialProjectLocationService
    {
        public Task<string> GetInitialProjectLocationAsync() => Task.FromResult<string>(null);
    }
}
