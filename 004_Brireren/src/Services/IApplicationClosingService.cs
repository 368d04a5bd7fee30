/*
 * Exposes whether the application is closing, with an async closing event and a cancel event.
 */
namespace Brireren.Services
{
    using System;

    using Catel;

    public interface IApplicationClosingService
    {
        bool IsClosing { get; }

        event AsyncEventHandler<EventArgs> ApplicationClosingAsync;
        event EventHandler<EventArgs> ApplicationClosingCanceled;
    }
}
