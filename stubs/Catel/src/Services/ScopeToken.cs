// Stand-in for Catel's scope token (Catel.Services), written for this project; holds only the members the project calls. Runs the given action once, on Dispose.
using System;

namespace Catel.Services
{
    internal sealed class ScopeToken : IDisposable
    {
        private Action _dispose;

        public ScopeToken(Action dispose)
        {
            _dispose = dispose;
        }

        public void Dispose()
        {
            var dispose = _dispose;
            _dispose = null;
            dispose?.Invoke();
        }
    }
}
