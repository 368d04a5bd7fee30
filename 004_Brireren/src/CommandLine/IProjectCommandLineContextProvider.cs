/*
 * Exposes the project command line context held for the application.
 */
namespace Brireren.CommandLine
{
    public interface IProjectCommandLineContextProvider
    {
        IProjectCommandLineContext ProjectCommandLineContext { get; }
    }
}
