/*
 * Command-line options for startup. Each flag has only a long name and takes no value, so its
 * presence alone sets it to true.
 */
using Fluent;
using Orc.CommandLine;
using Ribbon = Fluent.Ribbon;

namespace Brireren.CommandLine
{
    public class ShellCommandLineContext : ContextBase
    {
        #region Constructors
        public ShellCommandLineContext()
        {
            // With none of the flags given, both the splash and the shell are shown.
            IsHeadless = false;
            HideSplash = false;
            HideShell = false;
        }
        #endregion

        [Option("", "headless", HelpText = "Run in headless mode, without splash or shell", AcceptsValue = false)]
        public bool IsHeadless { get; set; }

        [Option("", "hidesplash", HelpText = "Hide the splash screen", AcceptsValue = false)]
        public bool HideSplash { get; set; }

        [Option("", "hideshell", HelpText = "Hide the shell", AcceptsValue = false)]
        public bool HideShell { get; set; }
    }
}
