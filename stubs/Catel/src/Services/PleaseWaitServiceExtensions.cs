// Stand-in for Catel's please wait service extensions (Catel.Services), written for this project; holds only the members the project calls.
// The returned token undoes the push (or the hiding) when disposed.
using System;

namespace Catel.Services
{
    public static class PleaseWaitServiceExtensions
    {
        public static IDisposable PushInScope(this IPleaseWaitService pleaseWaitService, string status = "")
        {
            pleaseWaitService.Push(status);
            return new ScopeToken(pleaseWaitService.Pop);
        }

        public static IDisposable HideTemporarily(this IPleaseWaitService pleaseWaitService)
        {
            var counter = pleaseWaitService.ShowCounter;
            pleaseWaitService.Hide();
            return new ScopeToken(() =>
            {
                if (counter > 0)
                {
                    pleaseWaitService.Show();
                }
            });
        }
    }
}
