// Stand-in for Orc.CommandLine, written for this project; holds only the members the project calls.
using System.Runtime.CompilerServices;
using Catel.IoC;

namespace Orc.CommandLine
{
    internal static class CommandLineRegistrations
    {
        [ModuleInitializer]
        internal static void Register()
        {
            var serviceLocator = ServiceLocator.Default;
            serviceLocator.RegisterTypeIfNotYetRegistered<ICommandLineService, CommandLineService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<ICommandLineParser, CommandLineParser>();
        }
    }
}
