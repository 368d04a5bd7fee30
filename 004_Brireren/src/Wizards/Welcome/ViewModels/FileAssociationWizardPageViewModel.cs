/*
 * Shows which file extensions the application declares and lets the user register them. The
 * extension list is read from the injected application info once, during initialization. The
 * command hands the registration itself to the file association service, and the view model keeps
 * no record of whether association succeeded.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Catel;
using Catel.Data;
using Catel.MVVM;
using Brireren.Wizards.Welcome.Models;
using Orc.FileAssociation;
using Orc.Wizard;

namespace Brireren.Wizards.Welcome.ViewModels
{
    public class FileAssociationWizardPageViewModel : WizardPageViewModelBase<FileAssociationWizardPage>
    {
        #region Fields
        private readonly ApplicationInfo _applicationInfo;
        private readonly IFileAssociationService _fileAssociationService;
        #endregion

        #region Constructor & destructor
        public FileAssociationWizardPageViewModel(FileAssociationWizardPage wizardPage,
            ApplicationInfo applicationInfo, IFileAssociationService fileAssociationService)
            : base(wizardPage)
        {
            Argument.IsNotNull(() => applicationInfo);
            Argument.IsNotNull(() => fileAssociationService);

            _applicationInfo = applicationInfo;
            _fileAssociationService = fileAssociationService;

            AssociateFiles = new Command(OnAssociateFilesExecute);
        }
        #endregion

        #region Properties
        public List<string> SupportedFileExtensions
        {
            get { return GetValue<List<string>>(SupportedFileExtensionsProperty); }
            private set { SetValue(SupportedFileExtensionsProperty, value); }
        }

        /// <summary>
        /// Holds a copy made at initialization, so later changes to the application's extension set
        /// do not reach the view.
        /// </summary>
        public static readonly PropertyData SupportedFileExtensionsProperty = RegisterProperty(nameof(SupportedFileExtensions), typeof(List<string>));

        /// <summary>Gets the AssociateFiles command.</summary>
        public Command AssociateFiles { get; private set; }

        /// <summary>
        /// The shown list is not passed along; the call takes no arguments, so the service works
        /// out what to register on its own.
        /// </summary>
        private void OnAssociateFilesExecute()
        {
            _fileAssociationService.AssociateFilesWithApplication();
        }

        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // ToList takes a snapshot, so an empty extension set gives an empty list here.
            SupportedFileExtensions = _applicationInfo.FileAssociations.FileExtensions.ToList();
        }
        #endregion
    }
}
