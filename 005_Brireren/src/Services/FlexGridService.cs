/*
 * Builds a command line for the external grid viewer and launches it through the base application
 * service, which is given the short application code, the preferred deployment channel and the
 * argument string. Each open method puts the quoted path first. It then appends optional switches
 * in a fixed order: row, then column index or column name, then tag. Every free-text value passes
 * through QuoteArgument, so spaces, quotes and trailing backslashes reach the viewer as one
 * argument. The boolean result is whatever RunApplication reports for the launch.
 */
using System.Text.RegularExpressions;
using Catel;
using Catel.Services;

namespace Brireren.Services
{
    public class FlexGridService : ApplicationServiceBase, IFlexGridService
    {
        #region Constructors
        public FlexGridService(IAppDetectorService appDetectorService, IProcessService processService)
            : base("FG", appDetectorService, processService)
        {
        }
        #endregion

        #region IFlexGridService Members
        public bool OpenDirectoryInFlexGrid(string directory, string tag = null,
            DeploymentChannel preferredDeploymentChannel = DeploymentChannel.Stable)
        {
            Argument.IsNotNullOrWhitespace(nameof(directory), directory);

            var arguments = QuoteArgument(directory);

            // A whitespace-only tag is dropped entirely rather than passed as an empty quoted
            // argument.
            if (!string.IsNullOrWhiteSpace(tag))
            {
                arguments += string.Format(" /tag {0}", QuoteArgument(tag));
            }

            return RunApplication(preferredDeploymentChannel, arguments);
        }

        public bool OpenFileInFlexGrid(string fileName, int? row = null, int? column = null, string tag = null,
            DeploymentChannel preferredDeploymentChannel = DeploymentChannel.Stable)
        {
            Argument.IsNotNullOrWhitespace(nameof(fileName), fileName);

            var arguments = QuoteArgument(fileName);

            // Row and column numbers are appended bare, because digits need no quoting.
            if (row is not null)
            {
                arguments += string.Format(" -r {0}", row.Value);
            }

            if (column is not null)
            {
                arguments += string.Format(" -c {0}", column.Value);
            }

            if (!string.IsNullOrWhiteSpace(tag))
            {
                arguments += string.Format(" /tag {0}", QuoteArgument(tag));
            }

            return RunApplication(preferredDeploymentChannel, arguments);
        }

        public bool OpenFileInFlexGrid(string fileName, int? row = null, string? columnName = null, string? tag = null,
            DeploymentChannel preferredDeploymentChannel = DeploymentChannel.Stable)
        {
            Argument.IsNotNullOrWhitespace(nameof(fileName), fileName);

            var arguments = QuoteArgument(fileName);

            if (row is not null)
            {
                arguments += string.Format(" -r {0}", row.Value);
            }

            // The column is named here rather than indexed, so it goes under -n and is quoted like
            // any other free text.
            if (!string.IsNullOrWhiteSpace(columnName))
            {
                arguments += string.Format(" -n {0}", QuoteArgument(columnName));
            }

            if (!string.IsNullOrWhiteSpace(tag))
            {
                arguments += string.Format(" /tag {0}", QuoteArgument(tag));
            }

            return RunApplication(preferredDeploymentChannel, arguments);
        }
        #endregion

        private static string QuoteArgument(string value)
        {
            // Doubles any run of backslashes that comes right before a quote, then escapes the
            // quote itself. For example, a\"b becomes a\\\"b, which a Windows-style argument
            // parser reads back as a\"b.
            var escaped = Regex.Replace(value, "(\\\\*)\"", "$1$1\\\"");
            // Doubles trailing backslashes, because the closing quote added below would otherwise
            // be read as escaped. For example, C:\dir\ becomes "C:\dir\\" on the command line.
            escaped = Regex.Replace(escaped, "(\\\\+)$", "$1$1");

            return string.Format("\"{0}\"", escaped);
        }
    }
}
