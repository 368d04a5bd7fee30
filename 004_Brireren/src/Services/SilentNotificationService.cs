/*
 * Satisfies the notification service contract while showing nothing: ShowNotification discards
 * every notification, CurrentNotifications stays empty, and neither event is ever raised. Suspend
 * and Resume only flip IsSuspended.
 */
namespace Brireren.Services
{
    using System;
    using System.Collections.ObjectModel;
    using System.Windows.Media;
    using Orc.Notifications;

    public class SilentNotificationService : INotificationService
    {
        #region Constructors
        public SilentNotificationService()
        {
            // Created once here, so anything bound to it gets a non-null list that never gains
            // items.
            CurrentNotifications = new ObservableCollection<INotification>();
        }
        #endregion

        #region Properties
        public SolidColorBrush DefaultBorderBrush { get; set; }
        public SolidColorBrush DefaultBackgroundBrush { get; set; }
        public SolidColorBrush DefaultFontBrush { get; set; }
        public ObservableCollection<INotification> CurrentNotifications { get; private set; }
        public bool IsSuspended { get; private set; }
        #endregion

        #region Events
        public event EventHandler<NotificationEventArgs> OpenedNotification;
        public event EventHandler<NotificationEventArgs> ClosedNotification;
        #endregion

        #region Methods
        public void Resume()
        {
            IsSuspended = false;
        }

        public void Suspend()
        {
            IsSuspended = true;
        }

        /// <summary>
        /// Drops the notification and does not check IsSuspended.
        /// </summary>
        public void ShowNotification(INotification notification)
        {
        }
        #endregion
    }
}
