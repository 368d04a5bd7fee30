// Stand-in for the Shell32 interop assembly (Windows shell automation), written for this project; holds only the members
// the project calls. Windows only: the COM object (Shell.Application) is created by the caller; these declarations reach
// its members by name through IDispatch. Elsewhere creating that object throws PlatformNotSupportedException.
using System.Runtime.InteropServices;

namespace Shell32
{
    [ComImport]
    [Guid("88A05C00-F000-11CE-8350-444553540000")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ShellLinkObject
    {
        string Path { get; set; }

        string Description { get; set; }

        string Arguments { get; set; }

        string WorkingDirectory { get; set; }

        void SetIconLocation(string bs, int iIcon);

        void Save();
    }
}
