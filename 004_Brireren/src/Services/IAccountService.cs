/*
 * Account contract: an availability flag, the current account or null, login, logout and update
 * calls, an update event, and asynchronous access to an HttpClient.
 */
namespace Brireren.Services
{
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;

    public interface IAccountService
    {
        bool IsAvailable { get; }

        Account? Account { get; }
#pragma warning disable 67
        event EventHandler<EventArgs> AccountUpdated;
        Task<HttpClient> GetHttpClientAsync();
        Task LoginAsync();
        Task LogoutAsync();
        Task UpdateAsync();
#pragma warning restore 67
    }
}
