// Stand-in for Orchestra's ensure startup service, written for this project; holds only the members the project calls.
// A marker file in the temporary folder is present while a start is not yet confirmed.
using System.IO;
using Catel.Logging;
using Catel.Reflection;

namespace Orchestra.Services
{
    public class EnsureStartupService : IEnsureStartupService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(EnsureStartupService));

        private readonly string _markerFile;

        public EnsureStartupService()
        {
            _markerFile = Path.Combine(Path.GetTempPath(), AssemblyHelper.GetEntryAssembly().GetName().Name + ".starting");
            if (File.Exists(_markerFile))
            {
                Log.Warning("The previous start was not confirmed as successful");
            }

            File.WriteAllText(_markerFile, string.Empty);
        }

        public bool SuccessfullyStarted { get; private set; }

        public void ConfirmApplicationStartedSuccessfully()
        {
            SuccessfullyStarted = true;
            if (File.Exists(_markerFile))
            {
                File.Delete(_markerFile);
            }
        }
    }
}
