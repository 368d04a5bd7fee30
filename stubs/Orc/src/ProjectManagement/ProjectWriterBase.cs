// Stand-in for Orc.ProjectManagement, written for this project; holds only the members the project calls.
using System.Threading.Tasks;
using Catel;

namespace Orc.ProjectManagement
{
    public abstract class ProjectWriterBase<TProject> : IProjectWriter
        where TProject : IProject
    {
        public Task<bool> WriteAsync(IProject project, string location)
        {
            Argument.IsNotNull(nameof(project), project);
            Argument.IsNotNullOrWhitespace(nameof(location), location);

            return WriteToLocationAsync((TProject)project, location);
        }

        protected abstract Task<bool> WriteToLocationAsync(TProject project, string location);
    }
}
