/*
 * Returns the current print resource provider asynchronously, possibly null, and raises an event
 * when the provider changes.
 */
using System;

namespace Brireren.Services
{
    using System.Threading.Tasks;

    using Printing;

    public interface IPrintProviderService
    {
#pragma warning disable 67
        event EventHandler<EventArgs> ProviderChanged;
#pragma warning restore 67

        Task<IPrintResourceProvider?> GetProviderAsync();
    }
}
