/*
 * Holds back selection notices until the returned token is disposed.
 */
namespace Brireren.Services
{
    using System;

    public interface ISuspendSelectTabService
    {
        IDisposable SuspendSelect();
    }
}
