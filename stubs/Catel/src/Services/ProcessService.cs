// Stand-in for Catel's process service (Catel.Services), written for this project; holds only the members the project calls.
// Starts a file, program or web address through the shell; registered as the default at module load.
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Catel.IoC;
using Catel.Logging;

namespace Catel.Services
{
    public class ProcessService : IProcessService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ProcessService));

        public void StartProcess(string fileName, string arguments = "")
        {
            Argument.IsNotNullOrWhitespace(nameof(fileName), fileName);

            Log.Debug("Starting process '{0}' with arguments '{1}'", fileName, arguments);
            Process.Start(new ProcessStartInfo(fileName, arguments ?? string.Empty) { UseShellExecute = true });
        }

        [ModuleInitializer]
        internal static void RegisterDefault()
        {
            ServiceLocator.Default.RegisterTypeIfNotYetRegistered<IProcessService, ProcessService>();
        }
    }
}
