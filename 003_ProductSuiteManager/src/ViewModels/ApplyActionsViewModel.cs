/*
 * Drives the apply screen. On initialization it writes the queued actions to a timestamped batch
 * file. If any action needs elevated permissions while IsRunningElevated is false, it launches the
 * entry executable again with the runas verb and that file name, then closes this instance.
 * Otherwise it starts rotating advertisements and runs every action through a runner found by
 * naming convention: first all the downloads, then all the executions, strictly in order. Status,
 * Progress, CurrentTaskIndex and the advertisement properties are the state a view reads, and
 * CloseAsync stops the advertisement timer.
 */
namespace ProductSuiteManager.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Threading;
    using Catel;
    using Catel.IoC;
    using Catel.Logging;
    using Catel.MVVM;
    using Catel.Reflection;
    using Catel.Services;
    using Catel.Threading;
    using CommandLine;
    using Managers;
    using MethodTimer;
    using Microsoft.Win32;
    using Orc.FileSystem;
    using Orchestra.Services;
    using Services;
    using CatelPath = Catel.IO.Path;

    public class ApplyActionsViewModel : ViewModelBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ApplyActionsViewModel));

        private readonly IApplicationStateService _applicationStateService;
        private readonly IActionManager _productActionManager;
        private readonly IProcessService _processService;
        private readonly IDirectoryService _directoryService;
        private readonly IFileService _fileService;
        private readonly IActionSerializationService _productActionSerializationService;
        private readonly ITypeFactory _typeFactory;
        private readonly ProductSuiteManagerCommandLineContext _commandLineContext;
        private readonly ICloseApplicationService _closeApplicationService;
        private readonly IAdvertisementService _advertisementService;
        private readonly IDispatcherService _dispatcherService;
        /// <summary>
        /// The interval is reset to each advertisement's own Duration, so every ad stays up for its
        /// own time.
        /// </summary>
        private readonly DispatcherTimer _advertisementsTimer = new DispatcherTimer();

        public ApplyActionsViewModel(IApplicationStateService applicationStateService, IActionManager productActionManager, IProcessService processService,
            IDirectoryService directoryService, IFileService fileService, IActionSerializationService productActionSerializationService, 
            ITypeFactory typeFactory, ProductSuiteManagerCommandLineContext commandLineContext, ICloseApplicationService closeApplicationService, 
            IAdvertisementService advertisementService, IDispatcherService dispatcherService)
        {
            Argument.IsNotNull(() => applicationStateService);
            Argument.IsNotNull(() => productActionManager);
            Argument.IsNotNull(() => processService);
            Argument.IsNotNull(() => directoryService);
            Argument.IsNotNull(() => fileService);
            Argument.IsNotNull(() => productActionSerializationService);
            Argument.IsNotNull(() => typeFactory);
            Argument.IsNotNull(() => advertisementService);
            Argument.IsNotNull(() => dispatcherService);

            _applicationStateService = applicationStateService;
            _productActionManager = productActionManager;
            _processService = processService;
            _directoryService = directoryService;
            _fileService = fileService;
            _productActionSerializationService = productActionSerializationService;
            _typeFactory = typeFactory;
            _commandLineContext = commandLineContext;
            _closeApplicationService = closeApplicationService;
            _advertisementService = advertisementService;
            _dispatcherService = dispatcherService;

            Title = "Applying actions";
        }

        public List<Advertisement> Advertisements { get; private set { field = value; RaisePropertyChanged(nameof(CurrentAdvertisement)); } }

        public string Status { get; private set { field = value; RaisePropertyChanged(nameof(Status)); } }

        /// <summary>
        /// Index into Advertisements that starts at 0, matching the first ad whose Duration seeds
        /// the timer.
        /// </summary>
        public int CurrentAdvertisementIndex { get; private set { field = value; RaisePropertyChanged(nameof(CurrentAdvertisementIndex)); RaisePropertyChanged(nameof(CurrentAdvertisement)); } }

        public Advertisement CurrentAdvertisement => Advertisements?.ElementAtOrDefault(CurrentAdvertisementIndex);

        public int CurrentTaskIndex { get; private set; }

        [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Local")]
        public IReleaseChannelAction CurrentAction { get; private set; }

        /// <summary>
        /// Two tasks per action: one download and one apply.
        /// </summary>
        public int TotalTasks { get; private set; }

        public double Progress { get; private set { field = value; RaisePropertyChanged(nameof(Progress)); } }

        /// <summary>
        /// Scale for Progress at 100 units per task, so 3 actions give 600.
        /// </summary>
        public double TotalProgress { get; private set { field = value; RaisePropertyChanged(nameof(TotalProgress)); } }

        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            Status = "Initializing...";

            // The batch is written before the elevation check because the restarted instance is
            // handed this file name through -filename.
            var fileName = await StoreActionListAsync();

            if (!ElevationHelper.IsRunningElevated)
            {
                var actions = _productActionManager.GetActions();

                if (actions.Any(x => x.RequiresElevatedPermissions))
                {
                    Log.Info("At least 1 action requires elevated permissions, restarting with elevated permissions");

                    Status = "At least 1 action requires elevated permissions, launching the application with elevated permissions...";

                    // Give the user a chance to see the message
                    await Task.Delay(5000);

                    Log.Info($"Restarting app now using '{fileName}'");

                    // The path is quoted because the application data directory can contain
                    // spaces, and dry-run mode is carried over to the new instance.
                    var arguments = $"-skipupdates -filename \"{fileName}\"";
                    if (_commandLineContext.IsDryRun)
                    {
                        arguments += " -dryrun";
                    }

                    var fileToRun = AssemblyHelper.GetEntryAssembly().Location;
                    // When the entry assembly is a .dll, the launch targets the file of the same
                    // name with an .exe extension, so ProductSuiteManager.dll becomes
                    // ProductSuiteManager.exe.
                    if (fileToRun.EndsWithIgnoreCase(".dll"))
                    {
                        fileToRun = Path.ChangeExtension(fileToRun, "exe");
                    }

                    // The runas verb makes Windows ask the user for administrator rights before
                    // starting the process.
                    var processInfo = new ProcessContext
                    {
                        FileName = fileToRun,
                        Arguments = arguments,
                        WorkingDirectory = Environment.CurrentDirectory,
                        Verb = "runas"
                    };
                    _processService.StartProcess(processInfo);

                    Log.Info("Closing application");
                    // This instance closes and returns right after the launch, without starting
                    // ads or applying anything.
                    await _closeApplicationService.CloseAsync();

                    return;
                }
            }

            await StartAdvertisementsAsync();

            await ApplyActionsAsync();
        }

        protected override async Task CloseAsync()
        {
            // The timer is stopped first so no tick fires against a closing view model.
            await StopAdvertisementsAsync();

            await base.CloseAsync();
        }

        private async Task<string> StoreActionListAsync()
        {
            var dataDirectory = CatelPath.GetApplicationDataDirectory();
            var batchesDirectory = Path.Combine(dataDirectory, "batches");
            _directoryService.Create(batchesDirectory);

            // The name holds local time to the second, so each batch gets its own file unless two
            // are saved within the same second.
            var dateText = DateTime.Now.ToString("yyyyMMddHHmmss");
            var fileName = Path.Combine(batchesDirectory, $"batch_{dateText}.xml");
            // The stream is disposed before the path is returned, so the file is complete before
            // another process opens it.
            using (var fileStream = _fileService.Create(fileName))
            {
                await _productActionSerializationService.SerializeAsync(fileStream, _productActionManager.GetActions().ToList());
            }

            return fileName;
        }

        [Time]
        private async Task ApplyActionsAsync()
        {
            var actions = _productActionManager.GetActions();

            Status = "Initializing...";

            // All runners are resolved before any work starts, so one missing runner aborts the
            // batch with nothing downloaded.
            var runners = new IReleaseChannelActionRunner[actions.Length];
            for (var i = 0; i < actions.Length; i++)
            {
                // By convention, an action of type A.B.InstallAction needs a type named
                // A.B.InstallActionRunner. That type is looked up without an assembly name and
                // created through the type factory.
                var runnerName = $"{actions[i].GetType().FullName}Runner";
                var runnerType = TypeCache.GetTypeWithoutAssembly(runnerName);
                if (runnerType is null)
                {
                    throw Log.ErrorAndCreateException<InvalidOperationException>($"Runner '{runnerName}' not found");
                }

                runners[i] = (IReleaseChannelActionRunner)_typeFactory.CreateInstance(runnerType);
            }

            // Short pause while Status still reads Initializing.
            await Task.Delay(500);

            Log.Info($"Applying '{actions.Length}' actions");

            CurrentTaskIndex = 0;
            TotalTasks = actions.Length * 2; // download + apply
            // Each task spans 100 units of Progress; downloads fill the first half of the range
            // and applies the second.
            TotalProgress = TotalTasks * 100;

            Status = "Downloading...";

            Log.Info($"Downloading files");

            var failedDownloads = new bool[actions.Length];
            double startProgress = 0;
            for (var i = 0; i < actions.Length; i++)
            {
                var local_i = i;
                // For action index 1 this gives 100 to 200, and reported values are added to the
                // start, so a report of 40 sets Progress to 140.
                var localStartProgress = startProgress + (local_i * 100);
                var endProgress = localStartProgress + 100;

                // Reports set Progress through the dispatcher so the bound value changes on the UI
                // thread.
                var downloadProgress = new Progress<int>(x =>
                {
                    var currentProgress = localStartProgress + x;
                    _dispatcherService.BeginInvokeIfRequired(() =>
                    {
                        Progress = currentProgress;
                    });
                });

                var action = actions[i];

                Progress = localStartProgress;
                CurrentAction = action;
                CurrentTaskIndex = local_i + 1;
                Status = $"[{local_i + 1} of {actions.Length}] Downloading {action.ReleaseChannel.NameWithDeploymentChannel}";

                try
                {
                    // Awaited inside the loop, so downloads run one after another in action order.
                    await TaskHelper.Run(async () => await runners[local_i].DownloadAsync(action, downloadProgress));

                    Progress = endProgress;
                }
                catch (Exception ex)
                {
                    Log.Error(ex, $"Failed to download files for '{action}'");
                    failedDownloads[local_i] = true;
                }
            }

            Log.Info($"Downloaded files");

            Status = "Applying...";

            Log.Info($"Installing files");

            // With 3 actions the apply phase starts at 300, and action index 1 spans 400 to 500.
            startProgress = actions.Length * 100;
            for (var i = 0; i < actions.Length; i++)
            {
                var local_i = i;
                var localStartProgress = startProgress + (local_i * 100);
                var endProgress = localStartProgress + 100;

                var downloadProgress = new Progress<int>(x =>
                {
                    var currentProgress = localStartProgress + x;
                    _dispatcherService.BeginInvokeIfRequired(() =>
                    {
                        Progress = currentProgress;
                    });
                });

                var action = actions[i];

                Progress = localStartProgress;
                CurrentAction = action;
                // Executions follow the downloads: with three actions they get task indexes 4, 5 and 6.
                CurrentTaskIndex = actions.Length + local_i + 1;
                Status = $"[{local_i + 1} of {actions.Length}] Applying {action}";

                // Its files are not in the cache, so the action is not run.
                if (failedDownloads[local_i])
                {
                    continue;
                }

                try
                {
                    // The dry-run flag from the command line is passed to every runner.
                    await TaskHelper.Run(async () => await runners[local_i].ExecuteAsync(action, _commandLineContext.IsDryRun));

                    Progress = endProgress;
                }
                catch (Exception ex)
                {
                    Log.Error(ex, $"Failed to execute '{action}'");
                }
            }

            Log.Info($"Installed files");

            CurrentTaskIndex = TotalTasks;

            // The queue is cleared once every action has been tried, whether or not each one
            // succeeded.
            _productActionManager.Clear();

            Status = "Finalizing...";

            await Task.Delay(2500);

            // Marks the Apply state finished after a pause that keeps Finalizing on screen.
            _applicationStateService.FinishState(ApplicationState.Apply);
        }

        #region Advertisements
        private async Task StartAdvertisementsAsync()
        {
            // The handler is attached even when there are no ads; the timer then never starts, so
            // it never ticks.
            _advertisementsTimer.Tick += OnAdvertisementsTimerTick;

            var nextAdIndex = 0;
            var advertisements = await _advertisementService.GetAdvertisementsAsync();
            if (advertisements.Count > 0)
            {
                _advertisementsTimer.Interval = advertisements[nextAdIndex].Duration;
                _advertisementsTimer.Start();
            }

            Advertisements = advertisements;
        }

        private async Task StopAdvertisementsAsync()
        {
            _advertisementsTimer.Tick -= OnAdvertisementsTimerTick;
            _advertisementsTimer.Stop();
        }

        private void OnAdvertisementsTimerTick(object? sender, EventArgs e)
        {
            // The timer is stopped so the next Duration applies from now, and it restarts below
            // only while the view model is still open.
            _advertisementsTimer.Stop();

            var nextAdIndex = CurrentAdvertisementIndex + 1;
            // Wraps round, so with 3 ads the index goes 0, 1, 2, 0.
            if (nextAdIndex >= Advertisements.Count)
            {
                nextAdIndex = 0;
            }

            var nextAd = Advertisements[nextAdIndex];
            Log.Debug($"Selecting next ad: {nextAd}");

            CurrentAdvertisementIndex = nextAdIndex;

            if (!IsClosing && !IsClosed)
            {
                _advertisementsTimer.Interval = nextAd.Duration;
                _advertisementsTimer.Start();
            }
        }
        #endregion
    }
}
