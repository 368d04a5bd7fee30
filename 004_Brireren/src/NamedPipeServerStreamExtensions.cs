/*
 * Wraps the pipe's Begin/End connection-wait pair in a Task, via Task.Factory.FromAsync, that
 * completes once a client connects.
 */
using System.IO.Pipes;
using System.Threading.Tasks;

namespace Brireren
{
    public static class NamedPipeServerStreamExtensions
    {
        public static Task WaitForConnectionAsync(this NamedPipeServerStream namedPipeServerStream)
        {
            return Task.Factory.FromAsync(namedPipeServerStream.BeginWaitForConnection, namedPipeServerStream.EndWaitForConnection, null);
        }
    }
}
