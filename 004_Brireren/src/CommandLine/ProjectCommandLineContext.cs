/*
 * Declares the "-p"/"-project" option for the project location, with surrounding quotes and
 * whitespace trimmed when parsed.
 */
namespace Brireren.CommandLine
{
    using Orc.CommandLine;

    public class ProjectCommandLineContext : ContextBase, IProjectCommandLineContext
    {
        #region Properties
        [Option("p", "project", HelpText = "The project to load", TrimQuotes = true, TrimWhiteSpace = true)]
        public string Project { get; set; }
        #endregion
    }
}
