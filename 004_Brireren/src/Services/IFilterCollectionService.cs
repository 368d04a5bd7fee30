/*
 * Gives the records that filters of a scope apply to, and tells when they change.
 */
namespace Brireren.Services
{
    using System;
    using System.Collections;

    public interface IFilterCollectionService
    {
        event EventHandler<EventArgs>? Updated;

        IEnumerable GetRecords(string? scope);
    }
}
