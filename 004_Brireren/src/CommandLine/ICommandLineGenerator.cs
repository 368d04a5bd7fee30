namespace Brireren.CommandLine
{
    using Orc.CommandLine;

    /// <summary>
    /// To mark a view model for command line support, implement <see cref="ICommandLineGenerator" />.
    /// </summary>
    public interface ICommandLineGenerator
    {
        /// <summary>
        /// Generates the command line values using the given context.
        /// </summary>
        /// <param name="existingCommandLine">The existing command line.</param>
        /// <returns>CommandLineValue.</returns>
        CommandLineValue[] GenerateParameters(string existingCommandLine);
    }
}
