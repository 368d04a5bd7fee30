/*
 * Associates the application's file types with the running program. Whether the command can run is
 * fixed at construction, from whether the injected application info lists any file extensions.
 * Execution builds a new Orc.FileAssociation.ApplicationInfo from the entry assembly and passes
 * only its Name to the association service.
 */
using System.Linq;
using Catel;
using Catel.MVVM;
using Orc.FileAssociation;

namespace Brireren;

internal class ApplicationFileAssociationCommandContainer : CommandContainerBase
{
    /// <summary>
    /// Computed once, so later changes to the configured extensions do not change whether the
    /// command can run.
    /// </summary>
    private readonly bool _canAssociateFiles;
    private readonly IFileAssociationService _fileAssociationService;

    public ApplicationFileAssociationCommandContainer(ICommandManager commandManager,
        IFileAssociationService fileAssociationService, ApplicationInfo applicationInfo)
        : base("Application.FileAssociation", commandManager)
    {
        Argument.IsNotNull(nameof(fileAssociationService), fileAssociationService);
        Argument.IsNotNull(nameof(applicationInfo), applicationInfo);

        _fileAssociationService = fileAssociationService;
        _canAssociateFiles = applicationInfo.FileAssociations.FileExtensions.Any();
    }

    protected override void Execute(object parameter)
    {
        var entryAssembly = Catel.Reflection.AssemblyHelper.GetEntryAssembly();
        var currentApplicationInfo = new Orc.FileAssociation.ApplicationInfo(entryAssembly);

        _fileAssociationService.AssociateFilesWithApplication(currentApplicationInfo.Name);
    }

    protected override bool CanExecute(object parameter) => _canAssociateFiles;
}
