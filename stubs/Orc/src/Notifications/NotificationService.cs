// Stand-in for Orc.Notifications' notification service, written for this project; holds only the members the project calls.
// Shows each notification in a small window at the bottom right of the screen for a few seconds;
// notifications that arrive while suspended wait until Resume. Clicking runs its command.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Catel.Logging;

namespace Orc.Notifications
{
    public class NotificationService : INotificationService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(NotificationService));
        private static readonly TimeSpan ShowTime = TimeSpan.FromSeconds(5);

        private readonly Queue<INotification> _pending = new Queue<INotification>();

        public SolidColorBrush DefaultBorderBrush { get; set; } = Brushes.Gray;

        public SolidColorBrush DefaultBackgroundBrush { get; set; } = Brushes.White;

        public SolidColorBrush DefaultFontBrush { get; set; } = Brushes.Black;

        public ObservableCollection<INotification> CurrentNotifications { get; } = new ObservableCollection<INotification>();

        public bool IsSuspended { get; private set; }

        public event EventHandler<NotificationEventArgs> OpenedNotification;

        public event EventHandler<NotificationEventArgs> ClosedNotification;

        public void Suspend()
        {
            IsSuspended = true;
        }

        public void Resume()
        {
            IsSuspended = false;
            while (_pending.Count > 0)
            {
                ShowNotification(_pending.Dequeue());
            }
        }

        public void ShowNotification(INotification notification)
        {
            Log.Info("Notification: {0} - {1}", notification.Title, notification.Message);

            if (IsSuspended)
            {
                _pending.Enqueue(notification);
                return;
            }

            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher is null)
            {
                return;
            }

            dispatcher.BeginInvoke(new Action(() => Show(notification)));
        }

        private void Show(INotification notification)
        {
            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(new TextBlock { Text = notification.Title, FontWeight = FontWeights.Bold, Foreground = DefaultFontBrush });
            panel.Children.Add(new TextBlock { Text = notification.Message, TextWrapping = TextWrapping.Wrap, Foreground = DefaultFontBrush });

            var workArea = SystemParameters.WorkArea;
            var window = new Window
            {
                Content = new Border { Child = panel, BorderBrush = DefaultBorderBrush, BorderThickness = new Thickness(1), Background = DefaultBackgroundBrush },
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                Topmost = true,
                ShowActivated = false,
                Width = 320,
                SizeToContent = SizeToContent.Height,
                Left = workArea.Right - 330,
                Top = workArea.Bottom - 120
            };

            window.MouseLeftButtonUp += (sender, e) =>
            {
                if (notification.Command?.CanExecute(null) == true)
                {
                    notification.Command.Execute(null);
                }

                window.Close();
            };

            var timer = new DispatcherTimer { Interval = ShowTime };
            timer.Tick += (sender, e) =>
            {
                timer.Stop();
                window.Close();
            };

            window.Closed += (sender, e) =>
            {
                CurrentNotifications.Remove(notification);
                ClosedNotification?.Invoke(this, new NotificationEventArgs(notification));
            };

            CurrentNotifications.Add(notification);
            window.Show();
            timer.Start();
            OpenedNotification?.Invoke(this, new NotificationEventArgs(notification));
        }
    }
}
