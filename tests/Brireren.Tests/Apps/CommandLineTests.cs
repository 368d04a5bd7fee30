using System;
using System.Collections.Generic;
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

        public string GetCommandLine() => "-an Grid";

        protected override void Restore() => ServiceLocator.Default.RegisterType<ICommandLineService, CommandLineService>();

        private static string EntryAssemblyLocation => AssemblyHelper.GetEntryAssembly().GetAssemblyLocation();

        [Fact]
        public async Task CommandLineStartsTheExecutableWithTheArgumentsOfEveryGenerator()
        {
            await LoadProjectAsync("XDG_CONFIG_HOME/Demo");

            var parameters = Resolve<ICommandLineGenerationService>().GenerateParametersOnly();
            Assert.Contains(" -project '%appdata%/Demo'", parameters);
            Assert.Contains(" -an 'Grid'", parameters);
            Assert.Equal($"\"{EntryAssemblyLocation}\" {parameters}", Resolve<ICommandLineGenerationService>().Generate());
        }

        [Fact]
        public void InstalledProgramIsStartedThroughUpdateExeAboveIt()
        {
            var updateExe = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(EntryAssemblyLocation)), "update.exe");
            var service = new CommandLineGenerationService(Resolve<IProjectManager>(), new InstalledUpdateSystem(), new InstalledFiles(updateExe),
                this, Resolve<ICommandLineParser>(), Resolve<ITypeFactory>());

            var expected = $"\"{updateExe}\" --processStart {AssemblyHelper.GetEntryAssembly().GetName().Name}.exe --process-start-args=\" -an 'Grid'\"";
            Assert.Equal(expected, service.Generate());
        }

        /// <summary>
        /// Squirrel's update system as an installed program sees it.
        /// </summary>
        private class InstalledUpdateSystem : IUpdateService
        {
            public IEnumerable<UpdateChannel> AvailableChannels => Array.Empty<UpdateChannel>();
            public UpdateChannel CurrentChannel { get; set; }
            public bool CheckForUpdates { get; set; }
            public bool IsUpdateSystemAvailable => true;
            public bool IsUpdatedInstalled => false;
            public event EventHandler<SquirrelEventArgs> UpdateInstalling { add { } remove { } }
            public event EventHandler<SquirrelEventArgs> UpdateInstalled { add { } remove { } }
            public event EventHandler<SquirrelProgressEventArgs> UpdateProgress { add { } remove { } }
            public void Initialize(IEnumerable<UpdateChannel> availableChannels, UpdateChannel defaultChannel, bool defaultCheckForUpdatesValue) => throw new NotSupportedException();
            public Task<SquirrelResult> CheckForUpdatesAsync(SquirrelContext context) => throw new NotSupportedException();
            public Task<SquirrelResult> InstallAvailableUpdatesAsync(SquirrelContext context) => throw new NotSupportedException();
        }

        /// <summary>
        /// The file system of an installed program: Squirrel's update.exe in the folder above the program's.
        /// </summary>
        private class InstalledFiles : IFileService
        {
            private readonly string _updateExe;

            public InstalledFiles(string updateExe) => _updateExe = updateExe;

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
