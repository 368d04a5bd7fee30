/*
 * Keeps per-scope filter services and workspace managers; see ScopeManager.
 */
namespace Brireren
{
    using System;
    using System.Threading.Tasks;

    public interface IScopeManager
    {
        bool ManageScopesWhenNoProjectsAreLoaded { get; set; }
        bool ManageScopesPerTab { get; set; }

        event EventHandler<ScopeDisposedEventArgs> ScopeDisposed;

        Task RegisterScopeAsync(string scopeName);
    }
}
