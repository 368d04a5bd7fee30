// Stand-in for Catel's IDisposableToken (Catel.Core), written for this project; holds only the members the project calls.
using System;

namespace Catel
{
    public interface IDisposableToken<T> : IDisposable
    {
        T Instance { get; }
    }
}
