/*
 * Holds the settings dialog's title and configuration service; initialization and save only defer
 * to the base view model, and SaveAsync passes the base result through unchanged.
 */
namespace ProductSuiteManager.ViewModels
{
    using System.Threading.Tasks;
    using System.Windows;
    using Catel;
    using Catel.Configuration;
    using Catel.Data;
    using Catel.Logging;
    using Catel.MVVM;
    using ProductSuiteManager.Services;

    public class SettingsViewModel : ViewModelBase
    {
        #region Fields
        private readonly IConfigurationService _configurationService;
        #endregion

        #region Constructors
        public SettingsViewModel(IConfigurationService configurationService)
        {
            Argument.IsNotNull(() => configurationService);

            _configurationService = configurationService;

            // The title is set once here and nothing shown changes it.
            Title = "Settings";
        }
        #endregion
        
        #region Methods
        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();
        }

        protected override async Task<bool> SaveAsync()
        {
            var result = await base.SaveAsync();

            return result;
        }
        #endregion
    }
}
