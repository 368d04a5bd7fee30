/*
 * Gives the current scope and tells when it changes.
 */
namespace Brireren.Services
{
    using System;

    public interface IScopeService
    {
        object GetScope();

        event EventHandler<ScopeChangedEventArgs> ScopeChanged;
    }
}
