/*
 * Provides application instance names: all names, the name for a project location, and a fallback
 * name. It can be enabled or disabled asynchronously and raises an async event on updates.
 */
namespace Brireren.Services
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using Catel;

    public interface IApplicationInstanceNameService
    {
        IEnumerable<string> GetNames();

        string GetNameByProject(string projectLocation);

        string GetFallbackName();

        Task EnableAsync();

        Task DisableAsync();

        bool IsEnabled { get; }

        event AsyncEventHandler<EventArgs> UpdatedAsync;
    }
}
