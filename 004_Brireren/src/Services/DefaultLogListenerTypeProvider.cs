/*
 * Supplies LogViewerLogListener as the log listener type to create.
 */
namespace Brireren.Services
{
    using System;
    using Orc.Controls;

    public class DefaultLogListenerTypeProvider : ILogListenerTypeProvider
    {
        public Type GetLogListenerType() => typeof(LogViewerLogListener);
    }
}
