// Stand-in for Orc.Csv's default service registrations, written for this project.
using System.Runtime.CompilerServices;
using Catel.IoC;

namespace Orc.Csv
{
    internal static class CsvRegistrations
    {
        [ModuleInitializer]
        internal static void Register()
        {
            var serviceLocator = ServiceLocator.Default;
            serviceLocator.RegisterTypeIfNotYetRegistered<ICsvReaderService, CsvReaderService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<ICsvWriterService, CsvWriterService>();
        }
    }
}
