/*
 * Adds instance-name handling to the application close sequence. The instance name is disabled
 * before the base closing logic runs and re-enabled if the close is cancelled, so a cancelled exit
 * leaves the name usable again.
 */
namespace Brireren
{
    using System;
    using System.Threading.Tasks;
    using Catel;
    using Orchestra;
    using Brireren.Services;

    public class InstanceNameCloseApplicationWatcher : CloseApplicationWatcherBase
    {
        #region Fields
        private readonly IApplicationInstanceNameService _applicationInstanceNameService;
        #endregion

        #region Constructors
        public InstanceNameCloseApplicationWatcher(IApplicationInstanceNameService applicationInstanceNameService)
        {
            Argument.IsNotNull(() => applicationInstanceNameService);

            _applicationInstanceNameService = applicationInstanceNameService;
        }
        #endregion

        #region Methods
        protected override async Task<bool> ClosingAsync()
        {
            // ConfigureAwait(false) lets the rest of this method continue off the calling thread.
            await _applicationInstanceNameService.DisableAsync().ConfigureAwait(false);

            var closingCanceled = await base.ClosingAsync().ConfigureAwait(false);

            return closingCanceled;
        }

        protected override async void ClosingCanceled()
        {
            base.ClosingCanceled();

            // Runs after the base cancellation handling and undoes the DisableAsync done in
            // ClosingAsync.
            await _applicationInstanceNameService.EnableAsync();
        }
        #endregion
    }
}
