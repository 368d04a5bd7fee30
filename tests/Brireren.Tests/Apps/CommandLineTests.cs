/*
 * Checks the command line the program builds to start itself again, with this class as the
 * command-line service reporting "-an Grid". The constructor registers the real parser, update
 * service and generator around that fake, and Restore registers the real command-line service
 * again. One test builds through the service locator with a loaded project. The other builds the
 * generator by hand for an installed program whose update.exe sits in the folder above the
 * program's.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Brireren.Services;
using Catel;
using Catel.IoC;
using Catel.Reflection;
using Orc.CommandLine;
using Orc.FileSystem;
using Orc.ProjectManagement;
using Orc.Squirrel;
using Xunit;

namespace Brireren.Tests.Apps
{
    /// <summary>
    /// The program is started with "-an Grid" (this class is the command-line service).
    /// </summary>
    public class CommandLineTests : AppsTest, ICommandLineService
    {
        public CommandLineTests()
        {
            var serviceLocator = ServiceLocator.Default;
            serviceLocator.RegisterInstance<ICommandLineService>(this);
            serviceLocator.RegisterType<ICommandLineParser, CommandLineParser>();
            serviceLocator.RegisterType<IUpdateService, UpdateService>();
            serviceLocator.RegisterType<ICommandLineGenerationService, CommandLineGenerationService>();
        }

        /// <summary>
        /// What the generators get as the program's own arguments.
        /// </summary>
        public string GetCommandLine() => "-an Grid";

        protected override void Restore() => ServiceLocator.Default.RegisterType<ICommandLineService, CommandLineService>();

        private static string EntryAssemblyLocation => AssemblyHelper.GetEntryAssembly().GetAssemblyLocation();

        [Fact]
        public async Task CommandLineStartsTheExecutableWithTheArgumentsOfEveryGenerator()
        {
            // The project's location is expected back as '%appdata%/Demo' in the parameters.
            await LoadProjectAsync("XDG_CONFIG_HOME/Demo");

            var parameters = Resolve<ICommandLineGenerationService>().GenerateParametersOnly();
            // Each argument starts with a space and has its value in single quotes.
            Assert.Contains(" -project '%appdata%/Demo'", parameters);
            Assert.Contains(" -an 'Grid'", parameters);
            // Generate puts the quoted program path, a space, then the same parameters.
            Assert.Equal($"\"{EntryAssemblyLocation}\" {parameters}", Resolve<ICommandLineGenerationService>().Generate());
        }

        [Fact]
        public void InstalledProgramIsStartedThroughUpdateExeAboveIt()
        {
            var updateExe = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(EntryAssemblyLocation)), "update.exe");
            var service = new CommandLineGenerationService(Resolve<IProjectManager>(), new InstalledUpdateSystem(), new InstalledFiles(updateExe),
                this, Resolve<ICommandLineParser>(), Resolve<ITypeFactory>());

            // The arguments are passed on through --process-start-args in double quotes, with
            // their leading space kept.
            var expected = $"\"{updateExe}\" --processStart {AssemblyHelper.GetEntryAssembly().GetName().Name}.exe --process-start-args=\" -an 'Grid'\"";
            Assert.Equal(expected, service.Generate());
        }

        /// <summary>
        /// The file system of an installed program: Squirrel's update.exe in the folder above the program's.
        /// </summary>
        private class InstalledFiles : IFileService
        {
            private readonly string _updateExe;

            public InstalledFiles(string updateExe) => _updateExe = updateExe;

            /// <summary>
            /// Plain string equality, so only this exact path exists. Every other member throws, so
            /// any other file access fails the test.
            /// </summary>
            public bool Exists(string fileName) => fileName == _updateExe;
            public FileStream Create(string fileName) => throw new NotSupportedException();
            public FileStream OpenRead(string fileName) => throw new NotSupportedException();
            public void Copy(string sourceFileName, string destinationFileName, bool overwrite = false) => throw new NotSupportedException();
            public void Delete(string fileName) => throw new NotSupportedException();
            public string ReadAllText(string fileName) => throw new NotSupportedException();
            public Task<string> ReadAllTextAsync(string fileName) => throw new NotSupportedException();
            public void WriteAllText(string fileName, string contents) => throw new NotSupportedException();
            public Task WriteAllTextAsync(string fileName, string contents) => throw new NotSupportedException();
        }
    }
}
