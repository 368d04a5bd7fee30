/*
 * Emits a "-project" argument carrying the active project's location. When no project is active or
 * its location is blank, it returns an empty array.
 */
namespace Brireren.CommandLine
{
    using System.Collections.Generic;
    using Catel;
    using Orc.ProjectManagement;

    public class ProjectCommandLineGenerator : ICommandLineGenerator
    {
        #region Fields
        private readonly IProjectManager _projectManager;
        #endregion

        #region Constructors
        public ProjectCommandLineGenerator(IProjectManager projectManager)
        {
            Argument.IsNotNull(() => projectManager);

            _projectManager = projectManager;
        }
        #endregion

        #region Methods
        public CommandLineValue[] GenerateParameters(string existingCommandLine)
        {
            var parameters = new List<CommandLineValue>();

            var filename = _projectManager.ActiveProject?.Location;
            if (!string.IsNullOrWhiteSpace(filename))
            {
                // Example: the location C:\Work\Demo becomes "-project 'C:\Work\Demo'". The
                // project option is declared to trim quotes when it is parsed back.
                parameters.Add(new CommandLineValue("-project", $"'{filename}'"));
            }

            return parameters.ToArray();
        }
        #endregion
    }
}
