// Stand-in for Catel's ClipboardService (Catel.Services), written for this project; holds only the members the project calls.
using System.Windows;

namespace Catel.Services
{
    public class ClipboardService : IClipboardService
    {
        private readonly IDispatcherService _dispatcherService;

        public ClipboardService(IDispatcherService dispatcherService)
        {
            Argument.IsNotNull(nameof(dispatcherService), dispatcherService);

            _dispatcherService = dispatcherService;
        }

        public void CopyToClipboard(string text) => _dispatcherService.Invoke(() => Clipboard.SetText(text ?? string.Empty));
    }
}
