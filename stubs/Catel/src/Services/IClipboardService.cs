// Stand-in for Catel's IClipboardService (Catel.Services), written for this project; holds only the members the project calls.
namespace Catel.Services
{
    public interface IClipboardService
    {
        void CopyToClipboard(string text);
    }
}
