// Stand-in for Catel's DisposableToken (Catel), written for this project; holds only the members the
// project calls. Runs the initialize action on creation and the dispose action once on Dispose.
using System;

namespace Catel
{
    public interface IDisposableToken<T> : IDisposable
    {
        T Instance { get; }
    }

    public class DisposableToken<T> : IDisposableToken<T>
    {
        private Action<IDisposableToken<T>> _disposeAction;

        public DisposableToken(T instance, Action<IDisposableToken<T>> initializeAction, Action<IDisposableToken<T>> disposeAction)
        {
            Instance = instance;
            _disposeAction = disposeAction;
            initializeAction?.Invoke(this);
        }

        public T Instance { get; }

        public void Dispose()
        {
            var action = _disposeAction;
            _disposeAction = null;
            action?.Invoke(this);
        }
    }
}
