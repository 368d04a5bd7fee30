// Stand-in for Orc.Notifications' notification event arguments, written for this project; holds only the members the project calls.
using System;

namespace Orc.Notifications
{
    public class NotificationEventArgs : EventArgs
    {
        public NotificationEventArgs(INotification notification)
        {
            Notification = notification;
        }

        public INotification Notification { get; }
    }
}
