namespace Brireren.CommandLine
{
    using Orc.CommandLine;

    /// <summary>
    /// Context containing project related parameters.
    /// </summary>
    /// <seealso cref="IContext"/>
    public interface IProjectCommandLineContext : IContext
    {
        /// <summary>
        /// Gets or sets the project.
        /// </summary>
        /// <value>The project.</value>
        string Project { get; set; }
    }
}
