/*
 * Rebuilds the branding options of the current command line as CommandLineValue parameters. A
 * fresh context is parsed each time, and only options that are present and non-blank are returned.
 */
namespace Brireren.CommandLine
{
    using System.Collections.Generic;
    using Catel;
    using Orc.CommandLine;

    public class BrandingCommandLineGenerator : ICommandLineGenerator
    {
        #region Fields
        private readonly ICommandLineParser _commandLineParser;
        #endregion

        #region Constructors
        public BrandingCommandLineGenerator(ICommandLineParser commandLineParser)
        {
            Argument.IsNotNull(() => commandLineParser);

            _commandLineParser = commandLineParser;
        }
        #endregion

        #region Methods
        public CommandLineValue[] GenerateParameters(string existingCommandLine)
        {
            var parameters = new List<CommandLineValue>();

            var context = new BrandingCommandLineContext();
            // The parser fills the context from the command line it reads.
            _commandLineParser.Parse(context);

            if (!string.IsNullOrWhiteSpace(context.AppColor))
            {
                // The value is wrapped in single quotes, so an app name "My App" becomes "-an 'My
                // App'".
                parameters.Add(new CommandLineValue("-ac", $"'{context.AppColor}'"));
            }

            if (!string.IsNullOrWhiteSpace(context.AppName))
            {
                parameters.Add(new CommandLineValue("-an", $"'{context.AppName}'"));
            }

            // Returns an empty array when neither option was given.
            return parameters.ToArray();
        }
        #endregion
    }
}
