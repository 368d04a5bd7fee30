// Stand-in for Catel's IMessageService (Catel.Services), written for this project; holds only the members the project calls.
using System.Threading.Tasks;

namespace Catel.Services
{
    public enum MessageResult
    {
        None,
        OK,
        Cancel,
        Yes,
        No
    }

    public enum MessageButton
    {
        OK,
        OKCancel,
        YesNo,
        YesNoCancel
    }

    public enum MessageImage
    {
        None,
        Information,
        Question,
        Warning,
        Error
    }

    public interface IMessageService
    {
        Task<MessageResult> ShowAsync(string message, string caption = "", MessageButton button = MessageButton.OK, MessageImage icon = MessageImage.None);

        Task<MessageResult> ShowErrorAsync(string message, string caption = "");

        Task<MessageResult> ShowWarningAsync(string message, string caption = "");

        Task<MessageResult> ShowInformationAsync(string message, string caption = "");
    }
}
