/*
 * Carries the context of a scope that ScopeManager has disposed.
 */
namespace Brireren
{
    using System;

    public class ScopeDisposedEventArgs : EventArgs
    {
        public ScopeDisposedEventArgs(ScopeContext scopeContext)
        {
            ScopeContext = scopeContext;
        }

        public ScopeContext ScopeContext { get; }
    }
}
