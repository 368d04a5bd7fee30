// Stand-in for Orc.Squirrel's launch helper, written for this project; holds only the members the project calls.
// The installer is not rebuilt: an installer event on the command line (--squirrel-install,
// --squirrel-updated, --squirrel-obsolete, --squirrel-uninstall) only asks the application to shut
// down, as the installer expects; every other start is left to the application.
using System;
using System.Linq;
using System.Threading.Tasks;
using Catel.Logging;

namespace Orc.Squirrel
{
    public static class SquirrelHelper
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(SquirrelHelper));

        private static readonly string[] ShutdownArguments = { "--squirrel-install", "--squirrel-updated", "--squirrel-obsolete", "--squirrel-uninstall" };

        public static Task<SquirrelLaunchResult> HandleSquirrelAutomaticallyAsync()
        {
            var arguments = Environment.GetCommandLineArgs().Skip(1);
            var installerArgument = arguments.FirstOrDefault(x => ShutdownArguments.Contains(x, StringComparer.OrdinalIgnoreCase));
            if (installerArgument is not null)
            {
                Log.Info("Launched by the installer with '{0}', nothing to do here, shutting down", installerArgument);
                return Task.FromResult(SquirrelLaunchResult.Shutdown);
            }

            return Task.FromResult(SquirrelLaunchResult.Unhandled);
        }
    }
}
