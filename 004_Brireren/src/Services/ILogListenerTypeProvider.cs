/*
 * Supplies the type to use as the log listener.
 */
using System;

namespace Brireren.Services
{
    public interface ILogListenerTypeProvider
    {
        Type GetLogListenerType();
    }
}
