// Stand-in for Orc.Notifications' notification, written for this project; holds only the members the project calls.
using System.Windows.Input;

namespace Orc.Notifications
{
    public interface INotification
    {
        string Title { get; set; }

        string Message { get; set; }

        ICommand Command { get; set; }
    }
}
