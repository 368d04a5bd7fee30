// Stand-in for Catel's ApplicationDataTarget (Catel.IO), written for this project; holds only the
// members the project calls.
namespace Catel.IO
{
    public enum ApplicationDataTarget
    {
        UserLocal,
        UserRoaming,
        Machine
    }
}
