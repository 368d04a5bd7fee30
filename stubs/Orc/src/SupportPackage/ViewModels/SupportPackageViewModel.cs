// Stand-in for Orc.SupportPackage's support package dialog view model, written for this project; holds only the members the project calls.
// Lists the parts the user may include; the create command writes the package to FileName and closes the dialog.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Catel;
using Catel.Data;
using Catel.MVVM;

namespace Orc.SupportPackage.ViewModels
{
    public class SupportPackageViewModel : ViewModelBase
    {
        private readonly SupportPackageService _supportPackageService;

        public SupportPackageViewModel(SupportPackageService supportPackageService)
        {
            Argument.IsNotNull(nameof(supportPackageService), supportPackageService);

            _supportPackageService = supportPackageService;

            Title = "Create support package";
            FileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), $"SupportPackage_{DateTime.Now:yyyyMMdd_HHmmss}.zip");

            CreateSupportPackage = new TaskCommand(OnCreateSupportPackageExecuteAsync, () => !string.IsNullOrWhiteSpace(FileName));
        }

        public List<SupportPackageFileSystemArtifact> Artifacts { get; private set; } = new List<SupportPackageFileSystemArtifact>();

        public string FileName
        {
            get { return GetValue<string>(FileNameProperty); }
            set { SetValue(FileNameProperty, value); }
        }

        public static readonly PropertyData FileNameProperty = RegisterProperty(nameof(FileName), typeof(string));

        /// <summary>
        /// The package created by this dialog; null while none was created.
        /// </summary>
        public string LastSupportPackageFileName { get; private set; }

        public TaskCommand CreateSupportPackage { get; }

        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            Artifacts = _supportPackageService.GetSupportPackageFileSystemArtifacts();
            RaisePropertyChanged(nameof(Artifacts));
        }

        private async Task OnCreateSupportPackageExecuteAsync()
        {
            var fileName = FileName;
            if (await _supportPackageService.CreateSupportPackageAsync(fileName, Artifacts))
            {
                LastSupportPackageFileName = fileName;

                await CloseViewModelAsync(true);
            }
        }
    }
}
