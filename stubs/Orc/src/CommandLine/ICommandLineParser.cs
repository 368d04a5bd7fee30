// Stand-in for Orc.CommandLine, written for this project; holds only the members the project calls.
using Catel.Data;

namespace Orc.CommandLine
{
    public interface ICommandLineParser
    {
        IValidationContext Parse(IContext targetContext);

        IValidationContext Parse(string commandLine, IContext targetContext);

        IValidationContext Parse(string[] commandLineArguments, IContext targetContext);
    }
}
