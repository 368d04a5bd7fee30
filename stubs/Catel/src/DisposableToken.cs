// Stand-in for Catel's DisposableToken (Catel.Core), written for this project; holds only the members the project calls.
// The initialize action runs when the token is created, the dispose action once when it is disposed.
using System;

namespace Catel
{
    public class DisposableToken<T> : IDisposableToken<T>
    {
        private Action<IDisposableToken<T>> _disposeAction;

        public DisposableToken(T instance, Action<IDisposableToken<T>> initialize, Action<IDisposableToken<T>> dispose)
        {
            Instance = instance;
            _disposeAction = dispose;
            initialize?.Invoke(this);
        }

        public T Instance { get; }

        public void Dispose()
        {
            var disposeAction = _disposeAction;
            _disposeAction = null;
            disposeAction?.Invoke(this);
        }
    }
}
