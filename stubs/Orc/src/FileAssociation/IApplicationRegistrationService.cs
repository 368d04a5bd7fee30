// Stand-in for Orc.FileAssociation's application registration, written for this project; holds only the members the project calls.
namespace Orc.FileAssociation
{
    public interface IApplicationRegistrationService
    {
        void RegisterApplication(ApplicationInfo applicationInfo);
    }
}
