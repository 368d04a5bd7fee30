/*
 * Reads and writes named settings per project location, which may be null, with a default on reads
 * and a force flag on writes. Changes raise an async event, and notifications are suspended until
 * the returned handle is disposed.
 */
using System;

namespace Brireren.Services
{
    using Catel;

    using System.Threading.Tasks;

    public interface IProjectSettingsService
    {
        event AsyncEventHandler<ProjectSettingsEventArgs> ProjectSettingsChangedAsync;

        Task SetValueAsync(string? projectLocation, string name, object? value, bool force = false);
        Task<TValue> GetValueAsync<TValue>(string? projectLocation, string name, TValue defaultValue);

        IDisposable SuspendNotifications();
    }
}
