// Stand-in for Orc.CommandLine, written for this project; holds only the members the project calls.
using System;
using System.Linq;

namespace Orc.CommandLine
{
    /// <summary>
    /// The command line of this process without the program path.
    /// </summary>
    public class CommandLineService : ICommandLineService
    {
        public string GetCommandLine()
            => string.Join(" ", Environment.GetCommandLineArgs().Skip(1).Select(x => x.Contains(' ') && !x.StartsWith("\"") ? $"\"{x}\"" : x));
    }
}
