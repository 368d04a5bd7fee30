// Stand-in for Orc.ProjectManagement, written for this project; holds only the members the project calls.
using System.Threading.Tasks;
using Catel;

namespace Orc.ProjectManagement
{
    public abstract class ProjectReaderBase : IProjectReader
    {
        public Task<IProject> ReadAsync(string location)
        {
            Argument.IsNotNullOrWhitespace(nameof(location), location);

            return ReadFromLocationAsync(location);
        }

        protected abstract Task<IProject> ReadFromLocationAsync(string location);
    }
}
