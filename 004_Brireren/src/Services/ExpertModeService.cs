/*
 * Holds the current expert mode, tells whether any enabled mode is active, and raises ModeChanged
 * with the new mode whenever it changes. Only EnabledForAllSessions survives a restart. The stored
 * flag is true for that mode alone, so for any other choice Mode starts at its default on the next
 * start-up.
 */
using System;
using Catel;
using Catel.Configuration;
using Catel.Logging;

namespace Brireren.Services
{
    public class ExpertModeEventArgs : ModeEventArgs<ExpertModeMode>
    {
        public ExpertModeEventArgs(ExpertModeMode mode)
            : base(mode)
        {
            // Any mode other than Disabled counts as expert mode, the same test that the service's
            // IsInExpertMode uses.
            IsInExpertMode = mode != ExpertModeMode.Disabled;
        }

        public bool IsInExpertMode { get; }
    }

    public class ModeEventArgs<TMode> : EventArgs
    {
        public ModeEventArgs(TMode mode)
        {
            Mode = mode;
        }

        public TMode Mode { get; }
    }

    public class ExpertModeService : IExpertModeService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ExpertModeService));

        private readonly IConfigurationService _configurationService;

        public ExpertModeService(IConfigurationService configurationService)
        {
            Argument.IsNotNull(() => configurationService);

            _configurationService = configurationService;

            // roaming so it the same on multiple computers
            if (_configurationService.GetRoamingValue("General.IsExpertMode", false))
            {
                Mode = ExpertModeMode.EnabledForAllSessions;
            }
        }

        public bool IsInExpertMode => Mode != ExpertModeMode.Disabled;

        public ExpertModeMode Mode { get; private set; }

        public event EventHandler<ExpertModeEventArgs> ModeChanged;

        public void SetExpertMode(ExpertModeMode mode)
        {
            // Setting the current mode again does nothing, so there is no configuration write and
            // no event.
            if (mode == Mode)
            {
                return;
            }

            Log.Info($"Changing expert mode to '{mode}'");

            Mode = mode;

            // roaming so it the same on multiple computers
            _configurationService.SetRoamingValue("General.IsExpertMode", mode == ExpertModeMode.EnabledForAllSessions);

            ModeChanged?.Invoke(this, new ExpertModeEventArgs(mode));
        }
    }
}
