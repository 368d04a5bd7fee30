using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Brireren.ProjectManagement;
using Brireren.Services;
using Catel.Configuration;
using Catel.IO;
using Catel.IoC;
using Catel.Services;
using Orc.FileSystem;
using Orc.FilterBuilder;
using Orc.ProjectManagement;
using Orc.Squirrel;
using Xunit;

namespace Brireren.Tests.Apps
{
    /// <summary>
    /// Base of the part 004 tests. Each test gets its own temp folder: the user's data folders, the temp path and
    /// the current directory point into it, and it is deleted afterwards. The 004 services are registered as
    /// 004's ModuleInitializer registers them (that initializer builds WPF objects, so it is not run here).
    /// The application data service is this class: 004's own one needs ApplicationInfo, whose icon is a WPF type.
    /// </summary>
    public abstract class AppsTest : IAppDataService, IDisposable
    {
        private static readonly string[] Variables = { "XDG_CONFIG_HOME", "XDG_DATA_HOME", "TMPDIR" };

        private readonly Dictionary<string, string> _variables = new Dictionary<string, string>();
        private readonly string _currentDirectory = Environment.CurrentDirectory;

        protected AppsTest()
        {
            Root = Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "brireren-" + Guid.NewGuid().ToString("N"))).FullName;
            foreach (var variable in Variables)
            {
                _variables[variable] = Environment.GetEnvironmentVariable(variable);
                Environment.SetEnvironmentVariable(variable, Directory.CreateDirectory(System.IO.Path.Combine(Root, variable)).FullName);
            }

            Environment.CurrentDirectory = Root;
            RegisterServices();
        }

        protected string Root { get; }

        /// <summary>
        /// Registers fresh services, as a new run of the program has.
        /// </summary>
        protected void RegisterServices()
        {
            var serviceLocator = ServiceLocator.Default;
            serviceLocator.RegisterInstance<IAppDataService>(this);
            serviceLocator.RegisterType<IConfigurationService, ConfigurationService>();
            serviceLocator.RegisterType<IApplicationDataService, ApplicationDataService>();
            RegisterInternal("Brireren.Services.ProjectSettingsService");
            RegisterInternal("Brireren.Services.ProjectSettingsCacheService");
            serviceLocator.RegisterType<IProjectSettingLocationService, ProjectSettingLocationService>();
            serviceLocator.RegisterType<IProjectSettingsSerializationService, ProjectSettingsSerializationService>();
            serviceLocator.RegisterType<IProjectManager, FileSystemProjectManager>();
            serviceLocator.RegisterType<IProjectReader, ProjectReader>();
            serviceLocator.RegisterType<IFilterSerializationService, Brireren.Filtering.FilterSerializationService>();
        }

        protected static T Resolve<T>() => ServiceLocator.Default.ResolveType<T>();

        public string GetApplicationDataDirectory(ApplicationDataTarget applicationDataTarget)
            => Directory.CreateDirectory(System.IO.Path.Combine(Root, "appdata", applicationDataTarget.ToString())).FullName;

        /// <summary>
        /// Writes a file under the temp folder (folders created) and returns its full path.
        /// </summary>
        protected string Write(string relativePath, string contents)
        {
            var fileName = System.IO.Path.Combine(Root, relativePath);
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(fileName));
            File.WriteAllText(fileName, contents);
            return fileName;
        }

        /// <summary>
        /// Loads the project folder through the project manager, which reads it with <see cref="ProjectReader"/>.
        /// </summary>
        protected async Task<Project> LoadProjectAsync(string relativeDirectory)
        {
            var location = Directory.CreateDirectory(System.IO.Path.Combine(Root, relativeDirectory)).FullName;
            var projectManager = Resolve<IProjectManager>();
            Assert.True(await projectManager.LoadAsync(location));
            return (Project)projectManager.ActiveProject;
        }

        public void Dispose()
        {
            Restore();
            ServiceLocator.Default.RegisterType<IAppDataService, Catel.Services.AppDataService>();
            ServiceLocator.Default.RegisterType<IConfigurationService, ConfigurationService>();
            Environment.CurrentDirectory = _currentDirectory;
            foreach (var variable in _variables)
            {
                Environment.SetEnvironmentVariable(variable.Key, variable.Value);
            }

            Directory.Delete(Root, true);
        }

        /// <summary>
        /// Puts back the stand-ins' default services that a test replaced with its fakes.
        /// </summary>
        protected virtual void Restore()
        {
        }

        /// <summary>
        /// Registers an internal 004 class under the interfaces it implements.
        /// </summary>
        private static void RegisterInternal(string typeName)
        {
            var implementation = typeof(IProjectSettingsService).Assembly.GetType(typeName, true);
            foreach (var service in implementation.GetInterfaces())
            {
                ServiceLocator.Default.RegisterType(service, implementation);
            }
        }

        /// <summary>
        /// The project of an application built on the shell: its folder and the settings read with it.
        /// </summary>
        public class Project : ProjectBase
        {
            public Project(string location, ProjectSettings settings)
                : base(location)
            {
                Settings = settings;
            }

            public ProjectSettings Settings { get; }
        }

        /// <summary>
        /// Squirrel's update system as an installed program sees it; a test overrides what it checks and installs.
        /// </summary>
        protected class InstalledUpdateSystem : IUpdateService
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
            public virtual Task<SquirrelResult> CheckForUpdatesAsync(SquirrelContext context) => throw new NotSupportedException();
            public virtual Task<SquirrelResult> InstallAvailableUpdatesAsync(SquirrelContext context) => throw new NotSupportedException();
        }

        public class ProjectReader : Brireren.ProjectManagement.ProjectReaderBase
        {
            public ProjectReader(IDirectoryService directoryService, IFileService fileService, IProjectSettingsSerializationService projectSettingsSerializationService, IConfigurationService configurationService)
                : base(directoryService, fileService, projectSettingsSerializationService, configurationService)
            {
            }

            protected override Task<IProject> ReadFromLocationAsync(string location, ProjectSettings projectSettings)
                => Task.FromResult<IProject>(new Project(location, projectSettings));
        }
    }
}
