/*
 * Returns a disposable token that suspends updates on the instance when it is created and resumes
 * them when it is disposed, so the pair can be used as a using block.
 */
using Catel;

namespace Brireren.Services
{
    public static class ISuspendUpdatesExtensions
    {
        public static IDisposableToken<ISuspendUpdates> SuspendUpdatesInScope(this ISuspendUpdates suspendUpdates)
        {
            return new DisposableToken<ISuspendUpdates>(suspendUpdates,
                x => x.Instance.SuspendUpdates(),
                x => x.Instance.ResumeUpdates());
        }
    }
}
