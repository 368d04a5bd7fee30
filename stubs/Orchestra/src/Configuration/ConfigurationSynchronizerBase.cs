// Stand-in for Orchestra's configuration synchronizer base (Orchestra.Configuration), written for this project; holds only the
// members the project calls.
// Keeps something in step with one roaming configuration value: the value (or the default when it is not set) is applied
// once after construction unless ApplyAtStartup is false, and again each time the configuration service reports a change of
// the key. The first apply is started by the type factory that creates the synchronizer, once the derived constructor has
// finished (INeedCustomInitialization): on the creating thread's synchronization context when there is one (the UI thread),
// else on the thread pool. Applies never overlap, and the one after construction is skipped when a change was already
// applied. The status of each applied value is logged.
using System;
using System.Threading;
using System.Threading.Tasks;
using Catel;
using Catel.Configuration;
using Catel.IoC;
using Catel.Logging;

namespace Orchestra.Configuration
{
    public abstract class ConfigurationSynchronizerBase<T> : INeedCustomInitialization
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ConfigurationSynchronizerBase<>));

        private readonly T _defaultValue;
        private readonly SemaphoreSlim _applyLock = new SemaphoreSlim(1, 1);
        private bool _hasApplied;

        protected ConfigurationSynchronizerBase(string key, T defaultValue, IConfigurationService configurationService)
        {
            Argument.IsNotNullOrWhitespace(nameof(key), key);
            Argument.IsNotNull(nameof(configurationService), configurationService);

            Key = key;
            _defaultValue = defaultValue;
            ConfigurationService = configurationService;
            ApplyAtStartup = true;

            configurationService.ConfigurationChanged += OnConfigurationChanged;
        }

        protected string Key { get; }

        protected IConfigurationService ConfigurationService { get; }

        protected bool ApplyAtStartup { get; set; }

        protected virtual string GetStatus(T value) => null;

        void INeedCustomInitialization.Initialize()
        {
            var synchronizationContext = SynchronizationContext.Current;
            if (synchronizationContext is not null)
            {
                synchronizationContext.Post(_ => ApplyAtStartupAsync(), null);
            }
            else
            {
                Task.Run(ApplyAtStartupAsync);
            }
        }

        protected virtual void ApplyConfiguration(T value)
        {
        }

        protected virtual Task ApplyConfigurationAsync(T value)
        {
            ApplyConfiguration(value);
            return Task.CompletedTask;
        }

        private async void OnConfigurationChanged(object sender, ConfigurationChangedEventArgs e)
        {
            if (e.Container != ConfigurationContainer.Roaming || !string.Equals(e.Key, Key, StringComparison.Ordinal))
            {
                return;
            }

            await ApplyAsync(false);
        }

        private async Task ApplyAtStartupAsync()
        {
            await ApplyAsync(true);
        }

        private async Task ApplyAsync(bool isStartup)
        {
            await _applyLock.WaitAsync();
            try
            {
                if (isStartup && (_hasApplied || !ApplyAtStartup))
                {
                    return;
                }

                _hasApplied = true;

                var value = ConfigurationService.GetRoamingValue(Key, _defaultValue);
                var status = GetStatus(value);
                if (!string.IsNullOrWhiteSpace(status))
                {
                    Log.Info(status);
                }

                await ApplyConfigurationAsync(value);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to apply configuration key '{0}'", Key);
            }
            finally
            {
                _applyLock.Release();
            }
        }
    }
}
