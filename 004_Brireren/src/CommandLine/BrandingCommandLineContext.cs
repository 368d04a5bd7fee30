/*
 * Command-line options for branding: "-ac"/"-appcolor" sets the accent color and "-an"/"-appname"
 * sets the application name, both filled by the command-line parser.
 */
namespace Brireren.CommandLine
{
    using Orc.CommandLine;

    public class BrandingCommandLineContext : ContextBase
    {
        #region Properties
        [Option("ac", "appcolor", HelpText = "The accent color for the application")]
        public string AppColor { get; set; }

        [Option("an", "appname", HelpText = "The name for the application")]
        public string AppName { get; set; }
        #endregion
    }
}
