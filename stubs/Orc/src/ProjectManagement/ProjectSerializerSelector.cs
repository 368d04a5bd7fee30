// Stand-in for Orc.ProjectManagement, written for this project; holds only the members the project calls.
using Catel.IoC;

namespace Orc.ProjectManagement
{
    /// <summary>
    /// Uses the reader and writer registered in the service locator for every location.
    /// </summary>
    public class ProjectSerializerSelector : IProjectSerializerSelector
    {
        private readonly IServiceLocator _serviceLocator;

        public ProjectSerializerSelector(IServiceLocator serviceLocator)
        {
            _serviceLocator = serviceLocator;
        }

        public IProjectReader GetReader(string location) => _serviceLocator.ResolveType<IProjectReader>();

        public IProjectWriter GetWriter(string location) => _serviceLocator.ResolveType<IProjectWriter>();
    }
}
