// Stand-in for Orc.Notifications' notifications, written for this project; holds only the members the project calls.
using System.Windows.Input;

namespace Orc.Notifications
{
    public class Notification : INotification
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public ICommand Command { get; set; }
    }

    public class ErrorNotification : Notification
    {
    }
}
