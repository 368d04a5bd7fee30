/*
 * Keeps one enum mode per derived service, stored as a roaming configuration value under the key
 * the subclass supplies. The constructor reads the stored value, or the subclass default, into
 * Mode. SetMode writes a new value to configuration first and then raises ModeChanged with
 * arguments built by CreateEventArgs.
 */
namespace Brireren.Services
{
    using System;
    using Catel;
    using Catel.Configuration;
    using Catel.Logging;

    public abstract class ModeServiceBase<TMode, TEventArgs> : IModeService<TMode, TEventArgs>
        where TMode : struct, Enum
        where TEventArgs : ModeEventArgs<TMode>
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ModeServiceBase<,>));
        protected readonly IConfigurationService _configurationService;

        protected ModeServiceBase(IConfigurationService configurationService)
        {
            Argument.IsNotNull(() => configurationService);

            _configurationService = configurationService;

            // ConfigurationKey and DefaultValue are called here, before a subclass constructor
            // body runs, so their overrides must not depend on fields set in that body.
            Mode = _configurationService.GetRoamingValue(ConfigurationKey, DefaultValue);
        }

        protected abstract string Name { get; }

        protected abstract string ConfigurationKey { get; }

        protected abstract TMode DefaultValue { get; }

        public TMode Mode { get; protected set; }

        public event EventHandler<TEventArgs> ModeChanged;

        protected abstract TEventArgs CreateEventArgs(TMode mode);

        public virtual void SetMode(TMode mode)
        {
            // Setting the current mode again returns here, so nothing is saved and no event is
            // raised.
            if (Equals(mode, Mode))
            {
                return;
            }

            Log.Info($"Changing {Name} mode to '{mode}'");

            Mode = mode;
            _configurationService.SetRoamingValue(ConfigurationKey, mode);

            ModeChanged?.Invoke(this, CreateEventArgs(mode));
        }
    }
}
