// Stand-in for Catel's async event helpers (Catel), written for this project; holds only the members
// the project calls.
using System.Threading.Tasks;

namespace Catel
{
    public static class AsyncEventHandlerExtensions
    {
        /// <summary>
        /// Awaits every subscriber in turn; false when there is no subscriber.
        /// </summary>
        public static async Task<bool> SafeInvokeAsync<TEventArgs>(this AsyncEventHandler<TEventArgs> handler, object sender, TEventArgs e)
        {
            if (handler is null)
            {
                return false;
            }

            foreach (AsyncEventHandler<TEventArgs> subscriber in handler.GetInvocationList())
            {
                await subscriber(sender, e);
            }

            return true;
        }
    }
}
