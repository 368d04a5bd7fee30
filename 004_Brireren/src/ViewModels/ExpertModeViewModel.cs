/*
 * Lets the user choose an expert mode through three mutually exclusive boolean flags that all
 * mirror one Mode value. InitializeAsync copies the service's current mode in, and only SaveAsync
 * writes Mode back to the service. Setting any flag to true goes through UpdateMode, which sets
 * Mode and turns the other two flags off. The _isUpdatingMode guard keeps the flag change
 * callbacks that UpdateMode itself triggers from starting another update.
 */
namespace Brireren.ViewModels
{
    using System;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Data;
    using Catel.MVVM;
    using Brireren.Services;

    /// <summary>
    /// UserControl view model.
    /// </summary>
    public class ExpertModeViewModel : ViewModelBase
    {
        #region Constructors
        private readonly IExpertModeService _expertModeService;
        /// <summary>
        /// True only while UpdateMode is assigning Mode and the flags. It makes the change
        /// callbacks raised by those assignments return early instead of calling UpdateMode again.
        /// </summary>
        private bool _isUpdatingMode;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExpertModeViewModel" /> class.
        /// </summary>
        /// <exception cref="ArgumentNullException">The <paramref name="expertModeService"/> is <c>null</c>.</exception>
        public ExpertModeViewModel(IExpertModeService expertModeService)
        {
            Argument.IsNotNull(() => expertModeService);

            _expertModeService = expertModeService;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the title of the view model.
        /// </summary>
        /// <value>The title.</value>
        public override string Title { get { return "Select expert mode"; } }

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public ExpertModeMode Mode
        {
            get { return GetValue<ExpertModeMode>(ModeProperty); }
            // The setter is private, so the view only changes Mode by setting one of the three
            // flags.
            private set { SetValue(ModeProperty, value); }
        }

        /// <summary>
        /// Register the Mode property so it is known in the class.
        /// </summary>
        public static readonly PropertyData ModeProperty = RegisterProperty(nameof(Mode), typeof(ExpertModeMode));

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public bool EnableForAllSessions
        {
            get { return GetValue<bool>(EnableForAllSessionsProperty); }
            set { SetValue(EnableForAllSessionsProperty, value); }
        }

        /// <summary>
        /// Register the EnableForAllSessions property so it is known in the class.
        /// </summary>
        public static readonly PropertyData EnableForAllSessionsProperty = RegisterProperty(nameof(EnableForAllSessions), typeof(bool), null, (s, e) => ((ExpertModeViewModel)s).OnEnableForAllSessionsChanged());

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public bool EnableForCurrentSession
        {
            get { return GetValue<bool>(EnableForCurrentSessionProperty); }
            set { SetValue(EnableForCurrentSessionProperty, value); }
        }

        /// <summary>
        /// Register the EnableForCurrentSession property so it is known in the class.
        /// </summary>
        public static readonly PropertyData EnableForCurrentSessionProperty = RegisterProperty(nameof(EnableForCurrentSession), typeof(bool), null, (s, e) => ((ExpertModeViewModel)s).OnEnableForCurrentSessionChanged());

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public bool Disable
        {
            get { return GetValue<bool>(DisableProperty); }
            set { SetValue(DisableProperty, value); }
        }

        /// <summary>
        /// Register the Disable property so it is known in the class.
        /// </summary>
        public static readonly PropertyData DisableProperty = RegisterProperty(nameof(Disable), typeof(bool), null, (s, e) => ((ExpertModeViewModel)s).OnDisableChanged());
        #endregion

        #region Methods
        /// <summary>
        /// Called when the view model is being initialized (right after the constructor). This is the place where view model authors should load their
        /// data model (if any) and combine them with their view model.
        /// </summary>
        /// <returns>Task representing the async operation.</returns>
        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // Sets both Mode and the matching flag from the service's value, so the view opens
            // with the current mode selected.
            UpdateMode(_expertModeService.Mode);
        }

        /// <summary>
        /// Called when the view model is being saved.
        /// </summary>
        /// <returns>Task representing the async operation.</returns>
        protected override Task<bool> SaveAsync()
        {
            // This is the only place the chosen Mode reaches the service. Flag changes made in the
            // dialog stay local until the view model is saved.
            _expertModeService.SetExpertMode(Mode);

            return base.SaveAsync();
        }

        /// <summary>
        /// Called when the view model is about to be closed.
        /// </summary>
        /// <returns>Task representing the async operation.</returns>
        /// <remarks>
        /// This method is called regardless of whether or not the view/window is closed automatically or manually.
        /// </remarks>
        protected override async Task CloseAsync()
        {
            await base.CloseAsync();
        }

        private void OnEnableForAllSessionsChanged()
        {
            // Clearing a flag does nothing. Only a flag that becomes true selects a mode, which is
            // the usual radio-button behaviour.
            if (EnableForAllSessions)
            {
                UpdateMode(ExpertModeMode.EnabledForAllSessions);
            }
        }

        private void OnEnableForCurrentSessionChanged()
        {
            if (EnableForCurrentSession)
            {
                UpdateMode(ExpertModeMode.EnabledForCurrentSession);
            }
        }

        private void OnDisableChanged()
        {
            if (Disable)
            {
                UpdateMode(ExpertModeMode.Disabled);
            }
        }

        /// <summary>
        /// Example: the user sets Disable to true, so OnDisableChanged calls UpdateMode(Disabled).
        /// That sets Mode to Disabled, EnableForAllSessions to false and EnableForCurrentSession to
        /// false. Their callbacks either see false or hit the guard, so nothing runs twice.
        /// </summary>
        private void UpdateMode(ExpertModeMode mode)
        {
            // Stops the recursion that the flag assignments below would otherwise cause through
            // their change callbacks.
            if (_isUpdatingMode)
            {
                return;
            }

            // The token sets the guard on creation and clears it on dispose. The guard is
            // therefore reset even if an assignment inside the block throws.
            using (new DisposableToken<ExpertModeViewModel>(this, x => x.Instance._isUpdatingMode = true, x => x.Instance._isUpdatingMode = false))
            {
                Mode = mode;

                // There is no default branch. A mode value not listed here updates Mode but leaves
                // the three flags as they were.
                switch (mode)
                {
                    case ExpertModeMode.EnabledForAllSessions:
                        EnableForAllSessions = true;
                        EnableForCurrentSession = false;
                        Disable = false;
                        break;

                    case ExpertModeMode.EnabledForCurrentSession:
                        EnableForAllSessions = false;
                        EnableForCurrentSession = true;
                        Disable = false;
                        break;

                    case ExpertModeMode.Disabled:
                        EnableForAllSessions = false;
                        EnableForCurrentSession = false;
                        Disable = true;
                        break;
                }
            }
        }
        #endregion
    }
}
