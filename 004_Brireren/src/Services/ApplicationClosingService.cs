/*
 * Tracks whether the application is closing and relays the Orchestra close watcher's closing and
 * cancel notifications as events.
 */
using System;
using System.Threading.Tasks;
using Catel;
using Orchestra;

namespace Brireren.Services
{
    public class ApplicationClosingService : CloseApplicationWatcherBase, IApplicationClosingService
    {
        public bool IsClosing { get; private set; }

        public event AsyncEventHandler<EventArgs> ApplicationClosingAsync;

        public event EventHandler<EventArgs> ApplicationClosingCanceled;

        protected override async Task<bool> ClosingAsync()
        {
            // Set before subscribers run so that they already see IsClosing as true;
            // ClosingCanceled resets it to false.
            IsClosing = true;

            await ApplicationClosingAsync.SafeInvokeAsync(this, EventArgs.Empty);

            var result = await base.ClosingAsync();
            return result;
        }

        protected override void ClosingCanceled()
        {
            IsClosing = false;

            ApplicationClosingCanceled?.Invoke(this, EventArgs.Empty);

            base.ClosingCanceled();
        }
    }
}
