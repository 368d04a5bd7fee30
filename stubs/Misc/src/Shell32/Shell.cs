// Stand-in for the Shell32 interop assembly (Windows shell automation), written for this project; holds only the members
// the project calls. Windows only: the COM object (Shell.Application) is created by the caller; these declarations reach
// its members by name through IDispatch. Elsewhere creating that object throws PlatformNotSupportedException.
using System.Runtime.InteropServices;

namespace Shell32
{
    [ComImport]
    [Guid("D8F015C0-C278-11CE-A49E-444553540000")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Shell
    {
        Folder NameSpace(object vDir);
    }
}
