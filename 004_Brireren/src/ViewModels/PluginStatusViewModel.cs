/*
 * Shows the number of loaded plugins. The count is recomputed from the loaded plugin service at
 * initialization and after every PluginLoaded event. The subscription made in InitializeAsync is
 * removed in CloseAsync.
 */
namespace Brireren.ViewModels
{
    using System;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Data;
    using Catel.MVVM;
    using Orc.Extensibility;

    /// <summary>
    /// UserControl view model.
    /// </summary>
    public class PluginStatusViewModel : ViewModelBase
    {
        #region Constructors
        private readonly ILoadedPluginService _loadedPluginService;

        /// <summary>
        /// Initializes a new instance of the <see cref="PluginStatusViewModel" /> class.
        /// </summary>
        /// <exception cref="ArgumentNullException">The <paramref name="loadedPluginService"/> is <c>null</c>.</exception>
        public PluginStatusViewModel(ILoadedPluginService loadedPluginService)
        {
            Argument.IsNotNull(() => loadedPluginService);

            _loadedPluginService = loadedPluginService;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the property value
        /// </summary>
        public int PluginCount
        {
            get { return GetValue<int>(PluginCountProperty); }
            set { SetValue(PluginCountProperty, value); }
        }

        /// <summary>
        /// Register the PluginCount property so it is known in the class.
        /// </summary>
        public static readonly PropertyData PluginCountProperty = RegisterProperty(nameof(PluginCount), typeof(int));
        #endregion

        #region Methods
        /// <summary>
        /// Called when the view model is being initialized (right after the constructor). This is the place where view model authors should load their
        /// data model (if any) and combine them with their view model.
        /// </summary>
        /// <returns>Task representing the async operation.</returns>
        protected override Task InitializeAsync()
        {
            // Subscribes before taking the first count, so a plugin loaded in between still leads
            // to a recount.
            _loadedPluginService.PluginLoaded += OnLoadedPluginServicePluginLoaded;

            UpdatePluginCount();

            return base.InitializeAsync();
        }

        /// <summary>
        /// Called when the view model is about to be closed.
        /// </summary>
        protected override Task CloseAsync()
        {
            // Detaches from the service so it no longer calls into this view model after it
            // closes.
            _loadedPluginService.PluginLoaded -= OnLoadedPluginServicePluginLoaded;

            return base.CloseAsync();
        }

        private void OnLoadedPluginServicePluginLoaded(object sender, PluginEventArgs e)
        {
            UpdatePluginCount();
        }

        /// <summary>
        /// Recounts the whole list rather than adding one per event, so the value always equals the
        /// list size at the time of the call. Example: three loaded plugins give 3, and a fourth
        /// PluginLoaded event recounts to 4.
        /// </summary>
        private void UpdatePluginCount()
        {
            PluginCount = _loadedPluginService.GetLoadedPlugins().Count;
        }
        #endregion
    }
}
