/*
 * Command-line options parsed by Orc.CommandLine: a switch to skip the update check, the file of
 * product actions to execute, and a dry-run switch.
 */
namespace ProductSuiteManager.CommandLine
{
    using Orc.CommandLine;

    public class ProductSuiteManagerCommandLineContext : ContextBase
    {
        /// <summary>
        /// With AcceptsValue false this is a bare switch; its presence alone sets the property
        /// true.
        /// </summary>
        [Option("su", "skipupdates", AcceptsValue = false, HelpText = "Skip check for updates")]
        public bool SkipUpdates { get; set; }

        [Option("f", "filename", HelpText = "The filename of the product actions to execute")]
        public string FileName { get; set; }

        [Option("dr", "dryrun", AcceptsValue = false, HelpText = "Only perform a dry run, don't actually install / uninstall")]
        public bool IsDryRun { get; set; }
    }
}
