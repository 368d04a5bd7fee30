/*
 * Contract for handling a given exception asynchronously.
 */
namespace Brireren.CrashReporting
{
    using System;
    using System.Threading.Tasks;

    public interface IExceptionHandlerService
    {
        Task HandleExceptionAsync(Exception exception);
    }
}
