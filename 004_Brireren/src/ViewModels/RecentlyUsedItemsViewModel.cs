// ReSharper disable CheckNamespace

namespace Brireren.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Data;
    using Catel.Logging;
    using Catel.MVVM;
    using Catel.Services;
    using Orchestra.Models;
    using Orchestra.Services;
    using Orc.FileSystem;
    using Orc.ProjectManagement;

    public class RecentlyUsedItemsViewModel : ViewModelBase
    {
        #region Constants

        /// <summary>
        /// One logger shared by all instances; it is used here only to note an ignored open
        /// request.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(RecentlyUsedItemsViewModel));

        #endregion

        #region Fields

        private readonly IRecentlyUsedItemsService _recentlyUsedItemsService;
        private readonly IMessageService _messageService;
        private readonly IProcessService _processService;
        private readonly IProjectManager _projectManager;
        private readonly IDirectoryService _directoryService;
        #endregion

        /// <summary>
        /// All five services are required: each Argument.IsNotNull call throws during construction
        /// if its service is null, so the commands below use the fields without further checks.
        /// </summary>
        public RecentlyUsedItemsViewModel(IRecentlyUsedItemsService recentlyUsedItemsService, IMessageService messageService, IProcessService processService, IProjectManager projectManager, IDirectoryService directoryService)
        {
            // Arg checks
            Argument.IsNotNull(() => recentlyUsedItemsService);
            Argument.IsNotNull(() => messageService);
            Argument.IsNotNull(() => processService);
            Argument.IsNotNull(() => projectManager);
            Argument.IsNotNull(() => directoryService);

            // copy all parameters
            _recentlyUsedItemsService = recentlyUsedItemsService;
            _messageService = messageService;
            _processService = processService;
            _projectManager = projectManager;
            _directoryService = directoryService;
            // create all commands
            ClearRecentlyUsedItems = new TaskCommand(OnClearRecentlyUsedItemsExecuteAsync, OnClearRecentlyUsedItemsCanExecute);
            // Open, unpin and pin have no can-execute check of their own. OpenInExplorer is gated
            // by OnOpenInExplorerCanExecute, and clearing depends on the service holding items.
            OpenRecentlyUsedItem = new TaskCommand<string>(OnOpenRecentlyUsedItemExecuteAsync);
            UnpinItem = new TaskCommand<string>(OnUnpinItemExecuteAsync);
            PinItem = new TaskCommand<string>(OnPinItemExecuteAsync);
            OpenInExplorer = new TaskCommand<string>(OnOpenInExplorerExecuteAsync, OnOpenInExplorerCanExecute);
        }

        #region Properties
        /// <summary>
        /// Gets the RecentlyUsedItems corresponding to the selected field.
        /// </summary>
        public List<RecentlyUsedItem> RecentlyUsedItems
        {
            get { return GetValue<List<RecentlyUsedItem>>(RecentlyUsedItemsProperty); }
            private set { SetValue(RecentlyUsedItemsProperty, value); }
        }

        /// <summary>
        /// Register the RecentlyUsedItems property so it is known in the class.
        /// </summary>
        public static readonly PropertyData RecentlyUsedItemsProperty = RegisterProperty("RecentlyUsedItems", typeof(List<RecentlyUsedItem>));

        /// <summary>
        /// Gets the PinnedItems corresponding to the selected field.
        /// </summary>
        public List<RecentlyUsedItem> PinnedItems
        {
            get { return GetValue<List<RecentlyUsedItem>>(PinnedItemsProperty); }
            private set { SetValue(PinnedItemsProperty, value); }
        }

        /// <summary>
        /// Register the PinnedItems property so it is known in the class.
        /// </summary>
        public static readonly PropertyData PinnedItemsProperty = RegisterProperty("PinnedItems", typeof(List<RecentlyUsedItem>));

        /// <summary>
        /// Gets or sets the ShowOpenInExplorerButtons value.
        /// </summary>
        public bool ShowOpenInExplorerButtons
        {
            // Defaults to false, so the open-in-explorer command stays disabled until something
            // sets this to true.
            get { return GetValue<bool>(ShowOpenInExplorerButtonsProperty); }
            set { SetValue(ShowOpenInExplorerButtonsProperty, value); }
        }

        /// <summary>
        /// Register the ShowOpenInExplorerButtons property so it is known in the class.
        /// </summary>
        public static readonly PropertyData ShowOpenInExplorerButtonsProperty = RegisterProperty("ShowOpenInExplorerButtons", typeof(bool));

        #endregion
        public TaskCommand ClearRecentlyUsedItems { get; private set; }
        /// <summary>
        /// Asks for confirmation first; any result other than Yes leaves the list untouched.
        /// </summary>
        private async Task OnClearRecentlyUsedItemsExecuteAsync()
        {
            var result = await _messageService.ShowAsync("This will remove all recent document entries. Proceed?", "Clear recent documents",
                MessageButton.YesNo, MessageImage.Question);

            if (result == MessageResult.Yes)
            {
                ClearRecentDocuments();
            }
        }

        private bool OnClearRecentlyUsedItemsCanExecute()
        {
            // Checks only the service's Items, not PinnedItems.
            return _recentlyUsedItemsService.Items.Any();
        }

        private void ClearRecentDocuments()
        {
            // Iterates over a ToList copy because RemoveItem changes the service's collection, and
            // removing while enumerating it directly could fail. Only Items are removed; pinned
            // entries are not touched here.
            foreach (var recentlyUsedItem in _recentlyUsedItemsService.Items.ToList())
            {
                _recentlyUsedItemsService.RemoveItem(recentlyUsedItem);
            }

            // Refreshes both bound lists right away rather than relying on the service's Updated
            // event.
            UpdateRecentlyUsedItems();
        }

        public TaskCommand<string> OpenRecentlyUsedItem { get; private set; }
        private async Task OnOpenRecentlyUsedItemExecuteAsync(string parameter)
        {
            // Throws for a null, empty or whitespace location before anything is loaded.
            Argument.IsNotNullOrWhitespace(() => parameter);
            var loadedProject = _projectManager.ActiveProject;
            // Compares locations case-insensitively, so 'C:\Data\A.prj' and 'c:\data\a.prj' count
            // as the same project. In that case the project is not reloaded and a message is shown
            // instead.
            if (loadedProject != null && loadedProject.Location.EqualsIgnoreCase(parameter))
            {
                Log.Debug($"Project from location '{parameter}' is already loaded, ignoring action to open recently used item");

                await _messageService.ShowAsync(LanguageHelper.GetString("BrirerenUi_RecentlyUsedItemsViewModel_ProjectAlreadyLoaded"), "");
            }
            else
            {
                // Any failure inside LoadAsync propagates out of the command; nothing here catches
                // it.
                await _projectManager.LoadAsync(parameter);
            }
        }

        public TaskCommand<string> UnpinItem { get; private set; }
        /// <summary>
        /// Runs synchronously despite being async, since it awaits nothing. It does not refresh the
        /// lists itself: RecentlyUsedItems and PinnedItems change only when the service raises
        /// Updated, which OnRecentlyUsedItemsServiceUpdated handles.
        /// </summary>
        private async Task OnUnpinItemExecuteAsync(string parameter)
        {
            _recentlyUsedItemsService.UnpinItem(parameter);
        }

        public TaskCommand<string> PinItem { get; private set; }
        /// <summary>
        /// Same pattern as unpinning: the service does the work, and the bound lists follow through
        /// the Updated handler.
        /// </summary>
        private async Task OnPinItemExecuteAsync(string parameter)
        {
            _recentlyUsedItemsService.PinItem(parameter);
        }

        public TaskCommand<string> OpenInExplorer { get; private set; }

        /// <summary>
        /// The path argument is ignored; availability depends only on ShowOpenInExplorerButtons.
        /// </summary>
        private bool OnOpenInExplorerCanExecute(string arg)
        {
            if (!ShowOpenInExplorerButtons)
            {
                return false;
            }

            return true;
        }

        private async Task OnOpenInExplorerExecuteAsync(string parameter)
        {
            // if it is a file that was recently loaded (e.g. solution) we 
            // might want to open the containing folder
            if (!_directoryService.Exists(parameter))
            {
                // A path that is not an existing directory is treated as a file path and replaced
                // by its containing folder. For example, 'C:\Projects\Sales\data.prj' becomes
                // 'C:\Projects\Sales'.
                parameter = System.IO.Path.GetDirectoryName(parameter);
                if (!_directoryService.Exists(parameter))
                {
                    // When neither the path nor its folder exists, the method shows a warning and
                    // returns, so explorer is not started.
                    await _messageService.ShowWarningAsync("The directory doesn't seem to exist. Cannot open the project in explorer.", "");
                    return;
                }
            }

            // Starts explorer.exe with the folder as its argument, which opens that folder.
            _processService.StartProcess("explorer.exe", parameter);
        }
        #region Methods
        /// <summary>
        /// Subscribes before the first fill, so the lists are loaded once now and rebuilt on every
        /// later Updated event.
        /// </summary>
        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            _recentlyUsedItemsService.Updated += OnRecentlyUsedItemsServiceUpdated;

            UpdateRecentlyUsedItems();
        }

        protected override Task CloseAsync()
        {
            // Unsubscribing stops the service from holding a reference to this view model and
            // refreshing it after the view has closed.
            _recentlyUsedItemsService.Updated -= OnRecentlyUsedItemsServiceUpdated;

            return base.CloseAsync();
        }

        /// <summary>
        /// Runs on the service's Updated event and rebuilds both lists from the service.
        /// </summary>
        private void OnRecentlyUsedItemsServiceUpdated(object sender, EventArgs e)
        {
            UpdateRecentlyUsedItems();
        }

        private void UpdateRecentlyUsedItems()
        {
            // Copies into new lists, so each refresh assigns a different instance and bound views
            // see a changed value. The view then holds snapshots that do not shift when the
            // service's collections change.
            RecentlyUsedItems = new List<RecentlyUsedItem>(_recentlyUsedItemsService.Items);
            PinnedItems = new List<RecentlyUsedItem>(_recentlyUsedItemsService.PinnedItems);
        }
        #endregion
    }
}
