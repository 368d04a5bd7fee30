/*
 * Shows the current license holder, license type and expiry as bindable strings, and offers a
 * command that opens the license through the visualizer service. The three values are read from
 * the license service when the view model initializes. UpdateAsync is the one place that refreshes
 * all three together, so any refresh should call it rather than setting the properties one at a
 * time.
 */
using System;
using System.Threading.Tasks;
using Catel;
using Catel.MVVM;
using Brireren.Licensing;
using Orc.LicenseManager;

namespace Brireren.ViewModels
{
    using Catel.Data;

    public class ProductInfoViewModel : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Source of the three displayed strings; it is read only inside UpdateAsync.
        /// </summary>
        private readonly ILicenseService _licenseService;
        private readonly ILicenseVisualizerService _licenseVisualizerService;
        #endregion

        #region Constructors
        public ProductInfoViewModel(ILicenseService licenseService, ILicenseVisualizerService licenseVisualizerService)
        {
            Argument.IsNotNull("licenseService", licenseService);
            Argument.IsNotNull("licenseVisualizerService", licenseVisualizerService);

            _licenseService = licenseService;
            _licenseVisualizerService = licenseVisualizerService;

            // Created in the constructor so the command exists before the view binds to it.
            ShowLicense = new Command(OnShowLicenseExecute);
        }
        #endregion

        #region Properties
        public string? LicensedTo
        {
            get { return GetValue<string?>(LicensedToProperty); }
            private set { SetValue(LicensedToProperty, value); }
        }

        /// <summary>
        /// Registered with no default value, so all three strings stay null until the first
        /// UpdateAsync runs during initialization.
        /// </summary>
        public static readonly PropertyData LicensedToProperty = RegisterProperty(nameof(LicensedTo), typeof(string), null);

        public string? LicenseType
        {
            get { return GetValue<string?>(LicenseTypeProperty); }
            private set { SetValue(LicenseTypeProperty, value); }
        }

        public static readonly PropertyData LicenseTypeProperty = RegisterProperty(nameof(LicenseType), typeof(string), null);

        public string? ExpirationDate
        {
            get { return GetValue<string?>(ExpirationDateProperty); }
            private set { SetValue(ExpirationDateProperty, value); }
        }

        public static readonly PropertyData ExpirationDateProperty = RegisterProperty(nameof(ExpirationDate), typeof(string), null);

        public Command ShowLicense { get; private set; }
        #endregion

        #region Methods
        /// <summary>
        /// Hands off entirely to the visualizer service; the command takes no parameter and has no
        /// CanExecute check, so it is always enabled.
        /// </summary>
        private void OnShowLicenseExecute()
        {
            _licenseVisualizerService.ShowLicense();
        }
        #endregion

        #region Overrides of ViewModelBase
        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // Base initialization completes first, then the license values are read into the bound
            // properties.
            await UpdateAsync();
        }

        protected override async Task CloseAsync()
        {
            await base.CloseAsync();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Declared async void to fit the EventHandler signature, so no caller can observe an
        /// exception thrown by UpdateAsync here.
        /// </summary>
        private async void OnCurrentLicenseChanged(object? sender, EventArgs e)
        {
            await UpdateAsync();
        }

        /// <summary>
        /// Reads each value synchronously from the license service and assigns it, which raises one
        /// change notification per property.
        /// </summary>
        private async Task UpdateAsync()
        {
            LicensedTo = _licenseService.GetLicensedTo();
            LicenseType = _licenseService.GetLicenseType();
            ExpirationDate = _licenseService.GetExpirationDate();
        }
        #endregion
    }
}
