/*
 * Shows the application's generated command line and, on request, puts a desktop .lnk shortcut
 * that launches it. InitializeAsync fills CommandLine from the generation service. The
 * CreateShortcut command generates the line again, splits it after the first ".exe" into
 * executable path and arguments, and sets up the link through the Windows shell COM objects. An
 * empty .lnk file must exist on the desktop before the shell folder is read, because the link
 * object comes from that folder item. The icon is copied from an embedded resource into roaming
 * app data; if that fails, the shortcut keeps the default icon.
 */
namespace Brireren.ViewModels
{
    using System.Threading.Tasks;
    using Catel;
    using Catel.Data;
    using Catel.IO;
    using Catel.Logging;
    using Catel.MVVM;
    using Catel.Services;
    using Orc.FileSystem;
    using Orc.Notifications;
    using Brireren.Services;
    using System;
    using System.Runtime.InteropServices;
    using System.Linq;
    using System.IO;
    using Path = System.IO.Path;

    public class CommandLineViewModel : ViewModelBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(CommandLineViewModel));

        /// <summary>
        /// Stays null until InitializeAsync runs; only this view model can set it.
        /// </summary>
        public static readonly PropertyData CommandLineProperty = RegisterProperty(nameof(CommandLine), typeof(string), null);

        private readonly ICommandLineGenerationService _commandLineGenerationService;
        private readonly IFileService _fileService;
        private readonly IDirectoryService _directoryService;
        private readonly ApplicationInfo _applicationInfo;
        private readonly INotificationService _notificationService;
        private readonly IAppDataService _appDataService;

        public CommandLineViewModel(ICommandLineGenerationService commandLineGenerationService, IFileService fileService, IDirectoryService directoryService, ApplicationInfo applicationInfo,
            INotificationService notificationService, IAppDataService appDataService)
        {
            Argument.IsNotNull(() => commandLineGenerationService);
            Argument.IsNotNull(() => fileService);
            Argument.IsNotNull(() => directoryService);
            Argument.IsNotNull(() => applicationInfo);
            Argument.IsNotNull(() => notificationService);
            Argument.IsNotNull(() => appDataService);

            _commandLineGenerationService = commandLineGenerationService;
            _fileService = fileService;
            _directoryService = directoryService;
            _applicationInfo = applicationInfo;
            _notificationService = notificationService;
            _appDataService = appDataService;

            Title = "Command line";

            CreateShortcut = new TaskCommand(OnCreateShortcutExecuteAsync);
        }

        public string CommandLine
        {
            get { return GetValue<string>(CommandLineProperty); }
            private set { SetValue(CommandLineProperty, value); }
        }

        public TaskCommand CreateShortcut { get; private set; }

        private async Task OnCreateShortcutExecuteAsync()
        {
            try
            {
                Log.Debug("Creating desktop shortcut");

                var desktopDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                // The name comes only from the application's general name, so running the command
                // again targets the same path, and the write below replaces the earlier file.
                var shortcutFileName = Path.Combine(desktopDirectory, _applicationInfo.General.Name + ".lnk");

#pragma warning disable IDISP001
                {
                    // File is used in code below by shell
                    await File.WriteAllBytesAsync(shortcutFileName, new byte[0]);

#pragma warning restore IDISP001
                }

                // Generated again rather than read from CommandLine, so the shortcut uses the
                // service's current output even if InitializeAsync has not run.
                var commandLine = _commandLineGenerationService.Generate();
                var exeIndex = commandLine.IndexOfIgnoreCase(".exe");
                if (exeIndex < 0)
                {
                    Log.Error("'.exe' not found, could not create shortcut");
                    return;
                }

                // The path part ends after ".exe" and its closing quote when it is quoted. For
                // "C:\G.exe" -x, exeIndex is 5 and exeLength is 10, so the path part is "C:\G.exe"
                // with its quotes, which the trim then removes; unquoted C:\G.exe -x gives 8.
                var exeLength = exeIndex + 4;
                if (exeLength < commandLine.Length && commandLine[exeLength] == '"')
                {
                    exeLength++;
                }

                var exePath = commandLine.Substring(0, exeLength).Trim('"', ' ');
                // Continuing the example, the trim drops the separating space and leaves -x as the
                // arguments.
                var args = commandLine.Substring(exeLength).Trim('"', ' ');

                // Creates the shell automation object from its CLSID through COM, then opens the
                // desktop directory as a shell folder to enumerate its items.
                var shell = (Shell32.Shell)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("13709620-C279-11CE-A49E-444553540000")));
                var folder = shell.NameSpace(desktopDirectory);
                var folderItems = folder.Items();

                // Matches on the exact full path. The item exists only because the empty file was
                // written above; if it is missing, the method logs and stops without a shortcut.
                var appShortcutItem = folderItems.OfType<Shell32.FolderItem>().FirstOrDefault(x =>
                {
                    return Equals(x.Path, shortcutFileName);
                });

                if (appShortcutItem is null)
                {
                    Log.Error("'.lnk' not found, could not create shortcut");
                    return;
                }

                // The link object edits the .lnk in place, and nothing reaches the file until Save
                // is called.
                var appShortcut = (Shell32.ShellLinkObject)appShortcutItem.GetLink;
                appShortcut.Path = exePath;
                appShortcut.Description = _applicationInfo.General.Name;
                appShortcut.Arguments = args;
                // The working directory is the process's current directory when the command runs,
                // not necessarily the executable's folder.
                appShortcut.WorkingDirectory = Environment.CurrentDirectory;

                // A null result means extraction failed; the shortcut is still saved, just without
                // a custom icon.
                var iconFileName = await GetIconFileNameAsync();
                if (!string.IsNullOrWhiteSpace(iconFileName))
                {
                    appShortcut.SetIconLocation(iconFileName, 0);
                }

                appShortcut.Save();

                Log.Info("Created desktop shortcut");

                _notificationService.ShowNotification("Created shortcut", "The shortcut has been created on the desktop.");
            }
            catch (Exception ex)
            {
                // Every failure, including COM errors from the shell objects, is only logged here;
                // no notification is shown.
                Log.Error(ex, "Failed to create shortcut");
            }
        }

        /// <summary>
        /// Copies the embedded icon for the application's abbreviation into a roaming "Icons"
        /// folder and returns the new file's path, or null if any step throws.
        /// </summary>
        private async Task<string> GetIconFileNameAsync()
        {
            try
            {
                var applicationDataDirectory = _appDataService.GetApplicationDataDirectory(ApplicationDataTarget.UserRoaming);
                var iconDirectory = Path.Combine(applicationDataDirectory, "Icons");

                // Creates the folder first so that the file create below has an existing parent
                // directory.
                _directoryService.Create(iconDirectory);

                // The timestamp is part of the name, so runs in different seconds each write a new
                // icon file instead of replacing one an older shortcut may point to.
                var iconFileName = Path.Combine(iconDirectory, "AutoShortcut_" + DateTime.Now.ToString("yyyyMMddhhmmss") + ".ico");

                // The resource name depends on the abbreviation: an abbreviation X gives
                // Resources.Icons.X.ico.
                var resource = $"Resources.Icons.{_applicationInfo.General.Abbreviation}.ico";

                using (var fileStream = _fileService.Create(iconFileName))
                {
                    ResourceHelper.ExtractEmbeddedResource(typeof(Application).Assembly, "Brireren", resource, fileStream);
                    // Flushed before the stream is disposed, so the icon is complete on disk
                    // before its path goes to the shortcut.
                    await fileStream.FlushAsync();
                }

                return iconFileName;
            }
            catch (Exception ex)
            {
                Log.Warning(ex, "Failed to automatically extract shortcut icon");
                // Callers treat null as "no icon" and leave the shortcut's icon unchanged.
                return null;
            }
        }

        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            CommandLine = _commandLineGenerationService.Generate();
        }
    }
}
