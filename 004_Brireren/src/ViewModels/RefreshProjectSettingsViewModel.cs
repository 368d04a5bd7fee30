/*
 * Lets the user choose how open projects refresh and stores that choice in the roaming setting
 * "General.AutomaticProjectRefreshOption". InitializeAsync loads the modes from
 * IProjectRefreshModeService and selects the one whose SettingValue matches the stored text.
 * ValidateFields blocks saving while nothing is selected, and SaveAsync writes the chosen
 * SettingValue back.
 */
namespace Brireren.ViewModels
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Configuration;
    using Catel.Data;
    using Catel.MVVM;
    using Catel.Threading;
    using Brireren.Models;
    using Brireren.Services;

    public class RefreshProjectSettingsViewModel : ViewModelBase
    {
        #region Fields
        private readonly IConfigurationService _configurationService;
        private readonly IProjectRefreshModeService _projectRefreshModeService;
        #endregion

        #region Constructors
        public RefreshProjectSettingsViewModel(IConfigurationService configurationService, IProjectRefreshModeService projectRefreshModeService)
        {
            Argument.IsNotNull(nameof(configurationService), configurationService);
            Argument.IsNotNull(nameof(projectRefreshModeService), projectRefreshModeService);

            _configurationService = configurationService;
            _projectRefreshModeService = projectRefreshModeService;
            // Validation results are shown from the start, so an empty selection is flagged as
            // soon as the view opens.
            HideValidationResults = false;
        }
        #endregion

        #region Properties
        public IList<ProjectRefreshMode> RefreshProjectModes
        {
            get { return GetValue<IList<ProjectRefreshMode>>(RefreshProjectModesProperty); }
            private set { SetValue(RefreshProjectModesProperty, value); }
        }
        #endregion

        #region Properties
        public ProjectRefreshMode RefreshMode
        {
            get { return GetValue<ProjectRefreshMode>(RefreshModeProperty); }
            set { SetValue(RefreshModeProperty, value); }
        }
        #endregion

        public static readonly PropertyData RefreshProjectModesProperty = RegisterProperty("RefreshProjectModes", typeof(IList<ProjectRefreshMode>));
        public static readonly PropertyData RefreshModeProperty = RegisterProperty("RefreshMode", typeof(ProjectRefreshMode));
        #region Methods
        protected override Task InitializeAsync()
        {
            // The modes are copied into a list, so the lookup below and the bound list work on the
            // same fixed set.
            RefreshProjectModes = _projectRefreshModeService.GetProjectRefreshModes().ToList();

            // When nothing has been stored yet, "EnabledWithPrompting" is used as the stored text.
            var settingName = _configurationService.GetRoamingValue("General.AutomaticProjectRefreshOption", "EnabledWithPrompting");

            // The match is exact and case-sensitive. If no mode has that SettingValue, RefreshMode
            // becomes null and ValidateFields then reports the empty field.
            RefreshMode = RefreshProjectModes.FirstOrDefault(x => string.Equals(x.SettingValue, settingName));

            return base.InitializeAsync();
        }

        protected override void ValidateFields(List<IFieldValidationResult> validationResults)
        {
            if (RefreshMode is null)
            {
                validationResults.Add(FieldValidationResult.CreateError(nameof(RefreshMode), "Refresh mode cannot be empty"));
            }

            base.ValidateFields(validationResults);
        }

        protected override Task<bool> SaveAsync()
        {
            // RefreshMode is dereferenced here, so this relies on ValidateFields having rejected a
            // null selection before saving.
            _configurationService.SetRoamingValue("General.AutomaticProjectRefreshOption", RefreshMode.SettingValue);

            return TaskHelper<bool>.FromResult(true);
        }
        #endregion
    }
}
