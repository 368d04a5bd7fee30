/*
 * Numeric logic-context identifiers; the one here marks project refreshing and activation done by
 * the refresh project service.
 */
namespace Brireren
{
    using Orc.ProjectManagement;

    public static class LogicContext
    {
        /// <summary>
        /// Logic is refreshing and activating a project.
        /// <para />
        /// Users: <see cref="Brireren.Services.IRefreshProjectService"/>
        /// </summary>
        public const int ProjectRefreshingAndActivating = 1606280204;
    }
}
