/*
 * Carries the old and new scope of a change as plain objects; neither is checked, so either may be
 * null.
 */
using System;

namespace Brireren.Services
{
    public class ScopeChangedEventArgs : EventArgs
    {
        public ScopeChangedEventArgs(object oldScope, object newScope)
        {
            OldScope = oldScope;
            NewScope = newScope;
        }

        public object OldScope { get; }

        public object NewScope { get; }
    }
}
