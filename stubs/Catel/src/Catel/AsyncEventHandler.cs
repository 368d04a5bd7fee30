// Stand-in for Catel's async events (Catel.Core), written for this project; holds only the members the project calls.
using System;
using System.Threading.Tasks;

namespace Catel
{
    public delegate Task AsyncEventHandler<TEventArgs>(object sender, TEventArgs e);

    public static class AsyncEventHandlerExtensions
    {
        /// <summary>
        /// Awaits every subscriber in turn; returns false when there were none.
        /// </summary>
        public static async Task<bool> SafeInvokeAsync<TEventArgs>(this AsyncEventHandler<TEventArgs> handler, object sender, TEventArgs e)
        {
            if (handler is null)
            {
                return false;
            }

            foreach (var subscriber in handler.GetInvocationList())
            {
                await ((AsyncEventHandler<TEventArgs>)subscriber)(sender, e);
            }

            return true;
        }
    }
}
