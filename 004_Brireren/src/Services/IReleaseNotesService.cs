/*
 * Gets the latest or all release notes, either of which may be null, updates the release history
 * asynchronously, and raises an event when release notes are updated.
 */
namespace Brireren.Services
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using Models;

    public interface IReleaseNotesService
    {
        Task<Release?> GetLatestReleaseNotesAsync();

        Task<List<Release>?> GetAllReleaseNotesAsync();

#pragma warning disable 67
        event EventHandler<EventArgs> ReleaseNotesUpdated;
#pragma warning restore 67

        Task<ReleaseHistory?> UpdateReleaseHistoryAsync();
    }
}
