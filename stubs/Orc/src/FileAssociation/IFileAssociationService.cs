// Stand-in for Orc.FileAssociation's file association service, written for this project; holds only the members the project calls.
namespace Orc.FileAssociation
{
    public interface IFileAssociationService
    {
        void AssociateFilesWithApplication(string applicationName = null);
    }
}
