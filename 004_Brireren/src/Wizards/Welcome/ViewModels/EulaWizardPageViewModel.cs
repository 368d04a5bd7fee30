/*
 * Keeps a two-way link between the page's agreement check box and the EULA service. On
 * initialization, the stored acceptance is read into IsEulaAgreed. Every later change of that
 * property is pushed back as an accept or decline call. The service stays the only record of
 * acceptance, and this view model holds just a mirror of it.
 */
using System.Threading.Tasks;
using Catel;
using Catel.Data;
using Brireren.Services;
using Brireren.Wizards.Welcome.Models;
using Orc.Wizard;

namespace Brireren.Wizards.Welcome.ViewModels
{
    public class EulaWizardPageViewModel : WizardPageViewModelBase<EulaWizardPage>
    {
        #region Fields
        private readonly IEulaService _eulaService;
        #endregion

        #region Constructors
        public EulaWizardPageViewModel(EulaWizardPage wizardPage, IEulaService eulaService)
            : base(wizardPage)
        {
            Argument.IsNotNull(() => eulaService);

            _eulaService = eulaService;
        }
        #endregion

        #region Properties
        public bool IsEulaAgreed
        {
            get { return GetValue<bool>(IsEulaAgreedProperty); }
            set { SetValue(IsEulaAgreedProperty, value); }
        }

        /// <summary>
        /// The change callback is what writes to the service; the property itself only stores the
        /// bool.
        /// </summary>
        public static readonly PropertyData IsEulaAgreedProperty = RegisterProperty(nameof(IsEulaAgreed), typeof(bool), null,
            (sender, e) => ((EulaWizardPageViewModel)sender).OnIsEulaAgreedChanged());
        #endregion

        #region Methods
        private void OnIsEulaAgreedChanged()
        {
            if (IsEulaAgreed)
            {
                _eulaService.AcceptEula();
            }
            else
            {
                _eulaService.DontAcceptEula();
            }
        }
        #endregion

        #region IViewModel Members
        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            IsEulaAgreed = _eulaService.IsEulaAccepted;
        }
        #endregion
    }
}
