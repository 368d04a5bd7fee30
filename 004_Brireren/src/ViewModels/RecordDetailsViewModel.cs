/*
 * Turns the metadata of one object, plus any further metadata lists added for comparison, into a
 * tree of display rows. It then applies per-attribute visibility, category and position settings,
 * grouping, name sorting and a text filter to those rows. InitializeAsync reads the object's
 * metadata, wires change handlers and runs UpdateAsync, which rebuilds _allItems, reloads the
 * saved settings and calls ApplySettings to produce Items. User actions (commands, changes to
 * Filter, Grouping or SortByName, or an edited settings item) write the settings back to the
 * active project through SaveSettingsAsync and trigger another update. Two counters and several
 * flags coordinate these re-entrant async paths, so that loading settings does not feed back into
 * saving and ApplySettings runs once, when the outermost update ends.
 */
namespace Brireren.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Collections;
    using Catel.Data;
    using Catel.Logging;
    using Catel.MVVM;
    using Catel.Reflection;
    using Catel.Services;
    using Catel.Threading;
    using Brireren.Data;
    using Brireren.Services;
    using MethodTimer;
    using Orc.Metadata;
    using Orc.ProjectManagement;
    using Orchestra.Services;

    /// <summary>
    /// Must be initialized before use: UpdateAsync does nothing until InitializeAsync has built
    /// RootMetadata and the settings wrapper and set _isReadyForUpdate.
    /// </summary>
    public class RecordDetailsViewModel : ViewModelBase
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(RecordDetailsViewModel));

        private readonly IDeltaService _deltaService;
        private readonly object _instance;
        private readonly IMetadataProvider _metadataProvider;
        private readonly IProjectManager _projectManager;
        private readonly IProjectSettingsService _projectSettingsService;
        private readonly IUIVisualizerService _uiVisualizerService;
        private readonly IClipboardService _clipboardService;
        private readonly IViewModelFactory _viewModelFactory;

        /// <summary>
        /// One settings entry per attribute of _allItems, refilled on every load. This is the
        /// collection the wrapper watches and the source for saving; ItemsSettings is only a list
        /// built from it while the settings dialog is open.
        /// </summary>
        private readonly ObservableCollection<RecordDetailItemSettings> _itemsSettings = new ObservableCollection<RecordDetailItemSettings>();
        /// <summary>
        /// Every row built from the metadata, after the text filter but before visibility, grouping
        /// and sorting; ApplySettings derives Items from it.
        /// </summary>
        private readonly List<RecordDetailItem> _allItems;

        /// <summary>
        /// Forwards property changes of any item in _itemsSettings to OnSettingItemChanged; it is
        /// unsubscribed in CloseAsync.
        /// </summary>
        private ChangeNotificationWrapper _notificationWrapper;

        /// <summary>
        /// While nonzero, LoadRecordItemsSettingsAsync keeps the current Grouping, SortByName and
        /// Filter instead of the stored ones, OnFilterChangedAsync does nothing, and UpdateAsync
        /// may run even if another update is in progress.
        /// </summary>
        private int _changingSettings = 0; // 0 = false, > 0 = true (ref counting)
        /// <summary>
        /// Counts UpdateAsync calls still in progress; ApplySettings runs only when the last one
        /// finishes.
        /// </summary>
        private int _updating = 0; // 0 = false, > 0 = true (ref counting)
        /// <summary>
        /// Set for the duration of LoadRecordItemsSettingsAsync. It blocks re-entry into loading
        /// and makes the change handlers ignore the property values that loading assigns.
        /// </summary>
        private bool _loadingSettings;
        /// <summary>
        /// Set once InitializeAsync has created RootMetadata; UpdateAsync reads RootMetadata and
        /// returns immediately before this is set.
        /// </summary>
        private bool _isReadyForUpdate;
        /// <summary>
        /// Makes SaveSettingsAsync a no-op during InitializeAsync, so the first load does not write
        /// the values it just read back to the project.
        /// </summary>
        private bool _isInitializing;
        /// <summary>
        /// Guards OnSettingItemChanged against the Position changes made by its own UpdatePositions
        /// call.
        /// </summary>
        private bool _handlingSettingItemChanged;
        /// <summary>
        /// Created on the first row copy and reused to read ComparedValue properties by name.
        /// </summary>
        private FastMemberInvoker<RecordDetailItem> _recordDetailsMemberInvoker;
        #endregion

        #region Constructors
        /// <summary>
        /// Only stores services and creates commands; no metadata is read until InitializeAsync.
        /// Grouping, name sorting and filtering start enabled.
        /// </summary>
        public RecordDetailsViewModel(object instance, IMetadataProvider metadataProvider, IDeltaService deltaService,
            IUIVisualizerService uiVisualizerService, IProjectSettingsService projectSettingsService, IProjectManager projectManager,
            IClipboardService clipboardService, IViewModelFactory viewModelFactory)
        {
            Argument.IsNotNull(() => instance);
            Argument.IsNotNull(() => metadataProvider);
            Argument.IsNotNull(() => deltaService);
            Argument.IsNotNull(() => uiVisualizerService);
            Argument.IsNotNull(() => projectSettingsService);
            Argument.IsNotNull(() => projectManager);
            Argument.IsNotNull(() => viewModelFactory);

            _instance = instance;
            _metadataProvider = metadataProvider;
            _deltaService = deltaService;
            _uiVisualizerService = uiVisualizerService;
            _projectSettingsService = projectSettingsService;
            _projectManager = projectManager;
            _clipboardService = clipboardService;
            _viewModelFactory = viewModelFactory;

            ChangeGrouping = new TaskCommand<RecordGrouping>(OnChangeGroupingExecuteAsync);
            ShowSettings = new TaskCommand(OnShowSettingsExecuteAsync);
            ResetSettings = new Command(OnResetSettingsExecute);
            CopyValue = new Command<object>(OnCopyValueExecute);
            CopyRowValues = new Command<object>(OnCopyRowValuesExecute, OnCopyRowValuesCanExecute);
            SortColumn = new TaskCommand<string>(OnSortColumnExecuteAsync);

            _allItems = new List<RecordDetailItem>();

            AllowGrouping = true;
            AllowSortByName = true;
            AllowFiltering = true;
        }
        #endregion

        #region Events
        /// <summary>
        /// Raised just before and just after the settings dialog opened by ShowSettings.
        /// </summary>
        public event EventHandler<EventArgs> SettingsWindowOpening;
        public event EventHandler<EventArgs> SettingsWindowClosed;
        #endregion

        #region Properties
        public IObjectWithMetadata ObjectWithMetadata { get; private set; }

        /// <summary>
        /// Index 0 holds the inspected object's metadata, and every further list is a record
        /// compared against it. Values are paired by index, so each further list must match the
        /// first one's shape entry by entry. Any change to this collection triggers UpdateAsync.
        /// </summary>
        public ObservableCollection<List<IMetadataValue>> RootMetadata { get; private set; }

        /// <summary>
        /// When true, UpdateAsync builds rows on a worker task through TaskHelper.Run instead of on
        /// the calling thread.
        /// </summary>
        public bool GatherMetadataInBackgroundThread { get; set { field = value; RaisePropertyChanged(nameof(GatherMetadataInBackgroundThread)); } }

        public bool AllowFiltering { get; set { field = value; RaisePropertyChanged(nameof(AllowFiltering)); } }

        /// <summary>
        /// Text passed to each row's MatchesFilter; it is saved per project and stored as an empty
        /// string when null.
        /// </summary>
        public string Filter { get; set { field = value; RaisePropertyChanged(nameof(Filter)); OnFilterChanged(); } }

        public bool AllowGrouping { get; set { field = value; RaisePropertyChanged(nameof(AllowGrouping)); } }

        public RecordGrouping Grouping { get; set { field = value; RaisePropertyChanged(nameof(Grouping)); OnGroupingChanged(); } }

        public bool AllowSortByName { get; set { field = value; RaisePropertyChanged(nameof(AllowSortByName)); } }

        /// <summary>
        /// Cycled by SortColumn on the Name column. When it is not None and AllowSortByName is set,
        /// it replaces position ordering.
        /// </summary>
        public RecordSortingOrder SortByName { get; private set { field = value; RaisePropertyChanged(nameof(SortByName)); OnSortByNameChanged(); } }

        public bool SortSettingsByName { get; set { field = value; RaisePropertyChanged(nameof(SortSettingsByName)); OnSortSettingsByNameChanged(); } }

        /// <summary>
        /// Rows shown by the view; in this class the property is always assigned a newly built
        /// list, never edited in place.
        /// </summary>
        public List<RecordDetailItem> Items { get; private set { field = value; RaisePropertyChanged(nameof(Items)); } }

        /// <summary>
        /// Filled only while the settings dialog is open, then set back to null.
        /// </summary>
        public List<RecordDetailItemSettings> ItemsSettings { get; private set; }

        /// <summary>
        /// Rebuilt from the distinct categories of _itemsSettings on every save and handed to the
        /// settings dialog.
        /// </summary>
        public IList<string> Categories { get; private set; }

        public bool IsInSettingsMode { get; set; }

        private bool IsChangingSettings => _changingSettings != 0;

        private bool IsUpdating => _updating != 0;
        #endregion

        #region Commands
        public TaskCommand<string> SortColumn { get; private set; }

        /// <summary>
        /// Only the Name column is sortable; any other column name completes without change.
        /// </summary>
        private Task OnSortColumnExecuteAsync(string propertyName)
        {
            if (string.Equals(propertyName, "Name"))
            {
                return ToggleSortingAsync();
            }

            return TaskHelper.Completed;
        }

        /// <summary>
        /// Advances SortByName to the next enum value and wraps to None after the largest, so the
        /// enum values must be consecutive integers for every step to land on a defined member.
        /// Raising the counter keeps loads started by the change from restoring the stored value,
        /// which stays the old one until SaveSettingsAsync below runs.
        /// </summary>
        private Task ToggleSortingAsync()
        {
            _changingSettings++;
            try
            {
                // For example, if the largest enum value is 2, a current value of 2 becomes None
                // and a value of 1 becomes 2.
                var maxValue = Enum.GetValues(typeof(RecordSortingOrder)).Cast<int>().Max();
                if ((int)SortByName == maxValue)
                {
                    SortByName = RecordSortingOrder.None;
                }
                else
                {
                    SortByName = SortByName + 1;
                }
            }
            finally
            {
                _changingSettings--;
            }

            return SaveSettingsAsync();
        }

        public Command ResetSettings { get; private set; }

        /// <summary>
        /// Makes every attribute visible and uncategorized and numbers the positions 1, 2, 3 … in
        /// the current order of _itemsSettings. For three attributes the positions become 1, 2 and
        /// 3, whatever they were. Nothing is saved here directly.
        /// </summary>
        private void OnResetSettingsExecute()
        {
            var position = 1;
            foreach (var item in _itemsSettings)
            {
                item.IsVisible = true;
                item.Category = string.Empty;
                item.Position = position++;
            }

            ApplySettings();
        }

        public TaskCommand<RecordGrouping> ChangeGrouping { get; private set; }

        /// <summary>
        /// Same pattern as ToggleSortingAsync: the raised counter keeps a reload triggered by the
        /// Grouping change from restoring the old stored grouping before the new one is saved.
        /// </summary>
        private Task OnChangeGroupingExecuteAsync(RecordGrouping recordGrouping)
        {
            _changingSettings++;
            try
            {
                Grouping = recordGrouping;
            }
            finally
            {
                _changingSettings--;
            }

            return SaveSettingsAsync();
        }

        public TaskCommand ShowSettings { get; private set; }

        /// <summary>
        /// Method to invoke when the ShowSettings command is executed.
        /// </summary>
        private async Task OnShowSettingsExecuteAsync()
        {
            // Settings are reloaded first so the dialog sees entries for the current rows;
            // ItemsSettings is taken after UpdatePositions has run over them.
            await LoadRecordItemsSettingsAsync();
            ItemsSettings = _itemsSettings.UpdatePositions().ToList();

            // We need to use a reflection-way to show settings in order to break project references
            var viewModelType = TypeCache.GetTypes(x => string.Equals(x.Name, "RecordDetailsSettingsViewModel")).FirstOrDefault();
            // A null result means no loaded type has that simple name, so the dialog cannot open
            // and an exception is thrown.
            if (viewModelType is null)
            {
                throw Log.ErrorAndCreateException<InvalidOperationException>("Cannot find type '{0}'", nameof(RecordDetailsSettingsViewModel));
            }

            // The factory result is cast with as, so the type that was found must be
            // RecordDetailsSettingsViewModel or derive from it for the following assignments to
            // work.
            var viewModel = _viewModelFactory.CreateViewModel(viewModelType, null, null) as RecordDetailsSettingsViewModel;
            viewModel.Categories = Categories;
            viewModel.ItemsSettings = ItemsSettings;

            // Listeners are told that the modal dialog is about to open and, after ShowDialogAsync
            // completes, that it has closed.
            SettingsWindowOpening?.Invoke(this, EventArgs.Empty);
            await _uiVisualizerService.ShowDialogAsync(viewModel);
            SettingsWindowClosed?.Invoke(this, EventArgs.Empty);

            // Whatever the dialog changed is saved before ItemsSettings is cleared. ApplySettings
            // then rebuilds Items so the rows reflect the new visibility, categories and
            // positions.
            await SaveSettingsAsync();

            ItemsSettings = null;

            ApplySettings(); // force specific tooltip to reapply it's settings
        }

        public Command<object> CopyValue { get; private set; }

        private void OnCopyValueExecute(object value)
        {
            // The cell value is turned into text with Catel's ObjectToStringHelper before copying.
            var valueString = ObjectToStringHelper.ToString(value);
            _clipboardService.CopyToClipboard(valueString);
        }

        public Command<object> CopyRowValues { get; private set; }

        /// <summary>
        /// Enabled only for a non-null row while at least one compared record is present, that is,
        /// when RootMetadata holds more than one list.
        /// </summary>
        private bool OnCopyRowValuesCanExecute(object value)
        {
            if (value is null)
            {
                return false;
            }

            return RootMetadata.Count > 1;
        }

        /// <summary>
        /// Builds one line from a row: the root value first, then ComparedValue1 up to
        /// ComparedValue(n-1) for n lists in RootMetadata, joined by " | ". With three lists and
        /// values 5, 7 and 5 the clipboard receives "5 | 7 | 5".
        /// </summary>
        private void OnCopyRowValuesExecute(object value)
        {
            if (value is null)
            {
                return;
            }

            var recordDetailItem = value as RecordDetailItem;

            // A compared cell is accepted too and resolved to its parent row, so copying from any
            // column copies the whole row.
            var recordDetailItemValue = value as RecordDetailItemValue;
            if (recordDetailItemValue is not null)
            {
                recordDetailItem = recordDetailItemValue.Parent;
            }

            if (recordDetailItem is null)
            {
                Log.Error($"Cannot copy row values to clipboard, value is not a {nameof(RecordDetailItem)} or {nameof(RecordDetailItemValue)}");
                return;
            }

            var values = new List<string> {ObjectToStringHelper.ToString(recordDetailItem.Value)};

            _recordDetailsMemberInvoker ??= new FastMemberInvoker<RecordDetailItem>();

            for (var i = 1; i < RootMetadata.Count; i++)
            {
                // Compared values are read by property name. A name that cannot be read is logged
                // and left out of the line, so the line then has fewer parts than RootMetadata has
                // lists.
                var propertyName = $"ComparedValue{i}";
                var success = _recordDetailsMemberInvoker.TryGetPropertyValue(recordDetailItem, propertyName, out RecordDetailItemValue propertyValue);
                if (success)
                {
                    var valueAsString = ObjectToStringHelper.ToString(propertyValue.Value);
                    values.Add(valueAsString);
                }
                else
                {
                    Log.Error($"Cannot get {propertyName} property value from instance 'recordDetailItem'");
                }
            }

            var valuesAsString = string.Join(" | ", values);
            _clipboardService.CopyToClipboard(valuesAsString);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Derives Items from _allItems in three steps. First it drops attributes whose settings
        /// say hidden; rows without a settings entry stay. Then it groups by the current grouping,
        /// or by none when grouping is not allowed. Last it orders the rows by name or by saved
        /// position.
        /// </summary>
        private void ApplySettings()
        {
            if (Items is not null)
            {
                Items = null;
            }

            var items = new List<RecordDetailItem>();

            foreach (var item in _allItems)
            {
                var itemSettings = _itemsSettings.FirstOrDefault(x => string.Equals(x.AttributeName, item.Name));
                if (itemSettings is not null && !itemSettings.IsVisible)
                {
                    continue;
                }

                items.Add(item);
            }

            items.Group(_itemsSettings, AllowGrouping ? Grouping : RecordGrouping.None);

            if (AllowSortByName && SortByName != RecordSortingOrder.None)
            {
                items.SortItemsByName(SortByName);
            }
            else
            {
                // ToDictionary needs every AttributeName in _itemsSettings to be unique and throws
                // on a duplicate.
                items.SortItemsByPosition(_itemsSettings.ToDictionary(x => x.AttributeName, x => x.Position));
            }

            Items = items;
        }

        /// <summary>
        /// Change handler for Filter; it starts OnFilterChangedAsync and returns at once without
        /// awaiting it.
        /// </summary>
        private void OnFilterChanged()
        {
            OnFilterChangedAsync();
        }

        /// <summary>
        /// Ignores the change while settings are being changed or loaded, because those paths
        /// assign Filter themselves. Otherwise the new filter is saved and the rows are rebuilt,
        /// with the counter raised so that the inner settings load keeps the new Filter.
        /// </summary>
        private async Task OnFilterChangedAsync()
        {
            if (!AllowFiltering)
            {
                return;
            }

            if (IsChangingSettings || _loadingSettings)
            {
                return;
            }

            _changingSettings++;
            try
            {
                await SaveSettingsAsync();
                await UpdateAsync();
            }
            finally
            {
                _changingSettings--;
            }
        }

        private void OnGroupingChanged()
        {
            OnGroupingChangedAsync();
        }

        /// <summary>
        /// Unlike the filter handler, it only rebuilds and does not save; grouping is written by
        /// ChangeGrouping and the other save paths.
        /// </summary>
        private async Task OnGroupingChangedAsync()
        {
            if (!AllowGrouping)
            {
                return;
            }

            if (_loadingSettings)
            {
                return;
            }

            _changingSettings++;
            try
            {
                await UpdateAsync();
            }
            finally
            {
                _changingSettings--;
            }
        }

        private void OnSortByNameChanged()
        {
            OnSortByNameChangedAsync();
        }

        /// <summary>
        /// Same shape as the grouping handler: it rebuilds with the counter raised and leaves
        /// saving to ToggleSortingAsync and the other save paths.
        /// </summary>
        private async Task OnSortByNameChangedAsync()
        {
            if (!AllowSortByName)
            {
                return;
            }

            if (_loadingSettings)
            {
                return;
            }

            _changingSettings++;
            try
            {
                await UpdateAsync();
            }
            finally
            {
                _changingSettings--;
            }
        }

        /// <summary>
        /// Rebuilds on every change of SortSettingsByName, without checking any Allow flag.
        /// </summary>
        private void OnSortSettingsByNameChanged()
        {
            UpdateAsync();
        }

        /// <summary>
        /// The order matters: RootMetadata and the settings wrapper must exist before
        /// _isReadyForUpdate lets UpdateAsync run. _isInitializing stays true through the first
        /// update so the loaded settings are not saved back.
        /// </summary>
        protected override async Task InitializeAsync()
        {
            _isInitializing = true;
            try
            {
                await base.InitializeAsync();

                ObjectWithMetadata = await _metadataProvider.GetMetadataAsync(_instance);

                var rootFields = ObjectWithMetadata.ToStaticMetadataList(); // get only
                // Starts with the single list for the inspected object; lists added later become
                // compared records.
                RootMetadata = new ObservableCollection<List<IMetadataValue>>(new[] { rootFields });
                Categories = new List<string>();

                RootMetadata.CollectionChanged += OnRootMetadataCollectionChanged;

                _notificationWrapper = new ChangeNotificationWrapper(_itemsSettings);
                _notificationWrapper.CollectionItemPropertyChanged += OnSettingItemChanged;
                _isReadyForUpdate = true;

                await UpdateAsync();
            }
            finally
            {
                _isInitializing = false;
            }
        }

        /// <summary>
        /// Runs for any property change of a settings item, and every change is saved first. A
        /// Position change then renumbers the items through UpdatePositions with the changed item
        /// as reference. The flag stops the Position changes this makes from starting another
        /// renumbering.
        /// </summary>
        private async void OnSettingItemChanged(object sender, PropertyChangedEventArgs e)
        {
            var isNestedChange = _handlingSettingItemChanged;

            await SaveSettingsAsync();

            if (isNestedChange || _handlingSettingItemChanged)
            {
                return;
            }

            _handlingSettingItemChanged = true;
            try
            {
                if (e.HasPropertyChanged(nameof(RecordDetailItemSettings.Position)))
                {
                    ItemsSettings = _itemsSettings.UpdatePositions((RecordDetailItemSettings)sender).ToList();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to handle CollectionItemPropertyChanged for '_itemsSettings'");
            }
            finally
            {
                _handlingSettingItemChanged = false;
            }
        }

        /// <summary>
        /// Detaches both handlers so that RootMetadata and the settings items no longer call into
        /// this view model after it closes.
        /// </summary>
        protected override Task CloseAsync()
        {
            if (RootMetadata is not null)
            {
                RootMetadata.CollectionChanged -= OnRootMetadataCollectionChanged;
            }

            if (_notificationWrapper is not null)
            {
                _notificationWrapper.CollectionItemPropertyChanged -= OnSettingItemChanged;
                _notificationWrapper.UnsubscribeFromAllEvents();
            }

            return base.CloseAsync();
        }

        /// <summary>
        /// Any add, remove or replace of a metadata list rebuilds all rows.
        /// </summary>
        private void OnRootMetadataCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateAsync();
        }

        [Time]
        private async Task UpdateAsync()
        {
            if (!_isReadyForUpdate)
            {
                return;
            }

            if (IsUpdating && !IsChangingSettings)
            {
                return;
            }

            _updating++;
            try
            {
                var func = new Func<List<RecordDetailItem>>(() =>
                {
                    // RootMetadata.ToList passes a separate list of the metadata lists to the
                    // builder, so the builder does not iterate the observable collection itself.
                    return MetadataValuesToRecordDetailItems(RootMetadata.ToList(), Filter, _deltaService);
                });

                // Cleared before gathering so a rebuild never mixes old and new rows; the settings
                // load below reads attribute names from the refilled list.
                _allItems.Clear();

                if (GatherMetadataInBackgroundThread)
                {
                    var items = await TaskHelper.Run(func);
                    _allItems.AddRange(items);
                }
                else
                {
                    _allItems.AddRange(func());
                }

                await LoadRecordItemsSettingsAsync();
            }
            finally
            {
                _updating--;
            }

            Log.Debug($"Updated is done, update scope count is {_updating}'");

            if (_updating <= 0)
            {
                ApplySettings();
            }
        }

        /// <summary>
        /// Converts an <see cref="IObjectWithMetadata"/> to a list of <see cref="RecordDetailItem"/> recursively.
        /// </summary>
        /// <param name="completeMetadata">The complete metadata.</param>
        /// <param name="filter">The filter.</param>
        /// <param name="deltaService">The delta service.</param>
        /// <returns></returns>
        private List<RecordDetailItem> MetadataValuesToRecordDetailItems(List<List<IMetadataValue>> completeMetadata, string filter, IDeltaService deltaService)
        {
            // Walks the root list by index and, for each compared list j, reads entry i of that
            // list as the counterpart, so all lists must have the same length and order at every
            // level. An entry whose value is itself a list of metadata values becomes a parent
            // row: its counterparts are collected and converted recursively into Children, and it
            // gets no value or compared values. Any other entry gets the root value plus one
            // RecordDetailItemValue per compared list, holding the delta from IDeltaService and
            // IsDifferent from ObjectHelper.AreEqual.
            var items = new List<RecordDetailItem>();

            var rootMetadataValuesList = completeMetadata[0];
            for (var i = 0; i < rootMetadataValuesList.Count; i++)
            {
                var metadataValue = rootMetadataValuesList[i];

                var type = metadataValue.Metadata.Type;

                var recordDetailItem = new RecordDetailItem
                {
                    Name = metadataValue.Metadata.DisplayName,
                    Type = type
                };

                var childMetadataValues = metadataValue.ObjectValue as List<IMetadataValue>;
                List<List<IMetadataValue>> childMetadataCollections = null;
                if (childMetadataValues is not null)
                {
                    childMetadataCollections = new List<List<IMetadataValue>>();
                    childMetadataCollections.Add(childMetadataValues);
                }
                else
                {
                    recordDetailItem.Value = metadataValue.ObjectValue;
                }

                for (var j = 1; j < completeMetadata.Count; j++)
                {
                    var metadataValuesList = completeMetadata[j];
                    var value = metadataValuesList[i].ObjectValue;

                    if (childMetadataCollections is not null)
                    {
                        // The cast expects the compared entry to be a child list whenever the root
                        // entry is one; a value of another type throws here.
                        childMetadataCollections.Add((List<IMetadataValue>)value);
                    }
                    else
                    {
                        var comparedValue = new RecordDetailItemValue(recordDetailItem)
                        {
                            Value = value,
                            Delta = deltaService.CalculateDelta(metadataValue.ObjectValue, value),
                            IsDifferent = !ObjectHelper.AreEqual(metadataValue.ObjectValue, value),
                        };

                        // Only compared lists 1 to 5 have a property on the row; a value built for
                        // a later list is not stored.
                        switch (j)
                        {
                            case 1:
                                recordDetailItem.ComparedValue1 = comparedValue;
                                break;

                            case 2:
                                recordDetailItem.ComparedValue2 = comparedValue;
                                break;

                            case 3:
                                recordDetailItem.ComparedValue3 = comparedValue;
                                break;

                            case 4:
                                recordDetailItem.ComparedValue4 = comparedValue;
                                break;

                            case 5:
                                recordDetailItem.ComparedValue5 = comparedValue;
                                break;
                        }
                    }
                }

                if (childMetadataCollections is not null)
                {
                    var children = MetadataValuesToRecordDetailItems(childMetadataCollections, filter, deltaService);
                    recordDetailItem.Children.AddRange(children);
                }

                // The filter is tested after the children are attached and is applied at every
                // level, so a parent that fails MatchesFilter is dropped together with all its
                // children.
                if (recordDetailItem.MatchesFilter(filter))
                {
                    items.Add(recordDetailItem);
                }
            }

            return items;
        }

        /// <summary>
        /// Writes each attribute's visibility, category and position, plus the grouping, sort order
        /// and filter, under fixed project setting keys for the active project location. For an
        /// attribute named Size the keys are Project.ToolTipAttribute.Size.IsVisible, .Category and
        /// .Position. Does nothing while initializing; failures are logged and rethrown to the
        /// caller.
        /// </summary>
        private async Task SaveSettingsAsync()
        {
            if (_isInitializing)
            {
                return;
            }

            Log.Debug("Saving RecordDetailItem settings");

            try
            {
                // Cleared first, so afterwards Categories holds exactly the categories of the
                // items written in this pass, each once.
                Categories.Clear();

                var activeProjectLocation = _projectManager.GetActiveProjectLocation();
                foreach (var detailItemSettings in _itemsSettings)
                {
                    var attributeName = detailItemSettings.AttributeName;

                    var attributeVisibilitySettingName = $"Project.ToolTipAttribute.{attributeName}.IsVisible";
                    var attributeCategorySettingName = $"Project.ToolTipAttribute.{attributeName}.Category";
                    var attributePositionSettingName = $"Project.ToolTipAttribute.{attributeName}.Position";

                    var category = detailItemSettings.Category;

                    await _projectSettingsService.SetValueAsync(activeProjectLocation, attributeVisibilitySettingName, detailItemSettings.IsVisible, false);
                    await _projectSettingsService.SetValueAsync(activeProjectLocation, attributeCategorySettingName, category, false);
                    await _projectSettingsService.SetValueAsync(activeProjectLocation, attributePositionSettingName, detailItemSettings.Position, false);

                    if (!Categories.Contains(category))
                    {
                        Categories.Add(category);
                    }
                }

                await _projectSettingsService.SetValueAsync(activeProjectLocation, "Project.ToolTipRecordGrouping", Grouping.ToString(), false);
                await _projectSettingsService.SetValueAsync(activeProjectLocation, "Project.ToolTipRecordSorting", SortByName.ToString(), false);
                await _projectSettingsService.SetValueAsync(activeProjectLocation, "Project.ToolTipRecordsFilter", Filter ?? string.Empty, false);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to save RecordDetailItem settings");
                throw;
            }
        }

        /// <summary>
        /// Reads the stored settings for every row in _allItems, falling back to visible, no
        /// category and a default position when nothing is stored, and refills _itemsSettings with
        /// the result. A call made while a load is running returns at once.
        /// </summary>
        private async Task LoadRecordItemsSettingsAsync()
        {
            if (_loadingSettings)
            {
                return;
            }

            _loadingSettings = true;

            try
            {
                var categories = new List<string>();

                var activeProjectLocation = _projectManager.GetActiveProjectLocation();
                var detailItemsSettings = new List<RecordDetailItemSettings>();

                var position = 1;
                foreach (var item in _allItems)
                {
                    var attributeName = item.Name;

                    var attributeVisibilitySettingName = $"Project.ToolTipAttribute.{attributeName}.IsVisible";
                    var attributeCategorySettingName = $"Project.ToolTipAttribute.{attributeName}.Category";
                    var attributePositionSettingName = $"Project.ToolTipAttribute.{attributeName}.Position";

                    var viewModel = new RecordDetailItemSettings
                    {
                        AttributeName = attributeName
                    };

                    var isVisible = await _projectSettingsService.GetValueAsync(activeProjectLocation, attributeVisibilitySettingName, true);
                    viewModel.IsVisible = isVisible;

                    var category = await _projectSettingsService.GetValueAsync(activeProjectLocation, attributeCategorySettingName, string.Empty);
                    viewModel.Category = category;

                    var itemPosition = await _projectSettingsService.GetValueAsync(activeProjectLocation, attributePositionSettingName, position++);
                    viewModel.Position = itemPosition;

                    detailItemsSettings.Add(viewModel);
                    categories.Add(category);
                }

                // Grouping and sort order are read as strings and parsed by name, so a stored
                // value must match a member name of its enum.
                var grouping = await _projectSettingsService.GetValueAsync(activeProjectLocation, "Project.ToolTipRecordGrouping", RecordGrouping.None.ToString());
                var sorting = await _projectSettingsService.GetValueAsync(activeProjectLocation, "Project.ToolTipRecordSorting", RecordSortingOrder.None.ToString());
                var filter = await _projectSettingsService.GetValueAsync(activeProjectLocation, "Project.ToolTipRecordsFilter", string.Empty);

                // Skipped while settings are being changed, so a choice just made is not
                // overwritten by the older stored value.
                if (!IsChangingSettings)
                {
                    // Explicit from string because ToolTipGrouping use string in settings writer/reader instead of int
                    Grouping = Enum<RecordGrouping>.Parse(grouping, false);
                    SortByName = Enum<RecordSortingOrder>.Parse(sorting, false);
                    Filter = filter;
                }

                Categories = categories;

                var itemsSettings = _itemsSettings;
                // The same collection instance is refilled rather than replaced, so the
                // change-notification wrapper created in InitializeAsync keeps watching it.
                itemsSettings.ReplaceRange(detailItemsSettings);

                // While the settings dialog is open, its bound list is told to refresh.
                if (IsInSettingsMode)
                {
                    RaisePropertyChanged(nameof(ItemsSettings));
                }
            }
            finally
            {
                _loadingSettings = false;
            }
        }
        #endregion
    }
}
