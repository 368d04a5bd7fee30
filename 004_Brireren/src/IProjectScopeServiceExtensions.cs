/*
 * Resolves a project from a scope tag by treating the tag as a location string and returning the
 * first loaded project whose location matches it ignoring case, or null.
 */
namespace Brireren
{
    using System.Linq;
    using Orc.ProjectManagement;
    using Catel;
    using Catel.IoC;

    public static class IProjectScopeServiceExtensions
    {
        private static readonly IProjectManager ProjectManager;

        static IProjectScopeServiceExtensions()
        {
            // Resolved once, so IProjectManager must be registered before this class is first
            // used.
            ProjectManager = ServiceLocator.Default.ResolveType<IProjectManager>();
        }

        public static TProject GetProject<TProject>(this Services.IProjectScopeService projectScopeService, object tag)
            where TProject : ProjectBase
        {
            var location = (string)tag;
            var project = ProjectManager.Projects.FirstOrDefault(x => location.EqualsIgnoreCase(x.Location));

            return (TProject)project;
        }
    }
}
