/*
 * Turns debug output of the first file log listener on or off, based on deployment channel and
 * expert mode. It does this once at construction and again on every mode change.
 */
using System.Linq;
using Catel;
using Catel.Logging;
using Brireren.Services;

namespace Brireren
{
    public class EnableDebugLoggingInExpertModeWatcher
    {
        private readonly ApplicationInfo _applicationInfo;
        private readonly IExpertModeService _expertModeService;

        public EnableDebugLoggingInExpertModeWatcher(ApplicationInfo applicationInfo, IExpertModeService expertModeService)
        {
            Argument.IsNotNull(() => applicationInfo);
            Argument.IsNotNull(() => expertModeService);

            _applicationInfo = applicationInfo;
            _expertModeService = expertModeService;

            _expertModeService.ModeChanged += OnExpertModeChanged;
            UpdateLogging();
        }

        private void OnExpertModeChanged(object sender, ExpertModeEventArgs e)
        {
            UpdateLogging();
        }

        private void UpdateLogging()
        {
            var fileLogListener = LogManager.GetListeners()
                .Where(listener => listener is FileLogListener)
                .FirstOrDefault();

            // With no file listener registered nothing is changed.
            if (fileLogListener is not null)
            {
                // Debug is on for any non-public channel or in expert mode. A public build outside
                // expert mode is the only case that turns it off.
                fileLogListener.IsDebugEnabled = _applicationInfo.General.DeploymentChannel != DeploymentChannel.Stable || _expertModeService.IsInExpertMode;
            }
        }
    }
}
