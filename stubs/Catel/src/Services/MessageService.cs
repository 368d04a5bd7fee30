// Stand-in for Catel's MessageService (Catel.Services), written for this project; holds only the members the project calls.
// Shows a WPF message box on the dispatcher, owned by the active window when there is one.
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Catel.Services
{
    public class MessageService : IMessageService
    {
        private readonly IDispatcherService _dispatcherService;

        public MessageService(IDispatcherService dispatcherService)
        {
            Argument.IsNotNull(nameof(dispatcherService), dispatcherService);

            _dispatcherService = dispatcherService;
        }

        public Task<MessageResult> ShowAsync(string message, string caption = "", MessageButton button = MessageButton.OK, MessageImage icon = MessageImage.None)
            => _dispatcherService.InvokeAsync(() => Show(message, caption, button, icon));

        /// <summary>
        /// An empty caption here becomes a fixed English word ("Error", "Warning" or
        /// "Information"), while Catel's MessageService takes these captions from its language
        /// service.
        /// </summary>
        public Task<MessageResult> ShowErrorAsync(string message, string caption = "")
            => ShowAsync(message, string.IsNullOrEmpty(caption) ? "Error" : caption, MessageButton.OK, MessageImage.Error);

        public Task<MessageResult> ShowWarningAsync(string message, string caption = "")
            => ShowAsync(message, string.IsNullOrEmpty(caption) ? "Warning" : caption, MessageButton.OK, MessageImage.Warning);

        public Task<MessageResult> ShowInformationAsync(string message, string caption = "")
            => ShowAsync(message, string.IsNullOrEmpty(caption) ? "Information" : caption, MessageButton.OK, MessageImage.Information);

        private static MessageResult Show(string message, string caption, MessageButton button, MessageImage icon)
        {
            var boxButton = button switch
            {
                MessageButton.OKCancel => MessageBoxButton.OKCancel,
                MessageButton.YesNo => MessageBoxButton.YesNo,
                MessageButton.YesNoCancel => MessageBoxButton.YesNoCancel,
                _ => MessageBoxButton.OK
            };

            var boxImage = icon switch
            {
                MessageImage.Information => MessageBoxImage.Information,
                MessageImage.Question => MessageBoxImage.Question,
                MessageImage.Warning => MessageBoxImage.Warning,
                MessageImage.Error => MessageBoxImage.Error,
                _ => MessageBoxImage.None
            };

            var owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive) ?? Application.Current?.MainWindow;
            var result = owner is not null && owner.IsVisible
                ? MessageBox.Show(owner, message ?? string.Empty, caption ?? string.Empty, boxButton, boxImage)
                : MessageBox.Show(message ?? string.Empty, caption ?? string.Empty, boxButton, boxImage);

            return result switch
            {
                MessageBoxResult.OK => MessageResult.OK,
                MessageBoxResult.Cancel => MessageResult.Cancel,
                MessageBoxResult.Yes => MessageResult.Yes,
                MessageBoxResult.No => MessageResult.No,
                _ => MessageResult.None
            };
        }
    }
}
