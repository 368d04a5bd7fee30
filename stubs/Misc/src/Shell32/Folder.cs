// Stand-in for the Shell32 interop assembly (Windows shell automation), written for this project; holds only the members
// the project calls. Windows only: the COM object (Shell.Application) is created by the caller; these declarations reach
// its members by name through IDispatch. Elsewhere creating that object throws PlatformNotSupportedException.
using System.Runtime.InteropServices;

namespace Shell32
{
    [ComImport]
    [Guid("BBCBDE60-C3FF-11CE-8350-444553540000")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Folder
    {
        FolderItems Items();
    }
}
