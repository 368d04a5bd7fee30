// Stand-in for Orc.Notifications' notification service, written for this project; holds only the members the project calls.
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace Orc.Notifications
{
    public interface INotificationService
    {
        SolidColorBrush DefaultBorderBrush { get; set; }

        SolidColorBrush DefaultBackgroundBrush { get; set; }

        SolidColorBrush DefaultFontBrush { get; set; }

        ObservableCollection<INotification> CurrentNotifications { get; }

        bool IsSuspended { get; }

        event EventHandler<NotificationEventArgs> OpenedNotification;

        event EventHandler<NotificationEventArgs> ClosedNotification;

        void Suspend();

        void Resume();

        void ShowNotification(INotification notification);
    }
}
