// Stand-in for Orc.Notifications' notification service extensions, written for this project; holds only the members the project calls.
namespace Orc.Notifications
{
    public static class INotificationServiceExtensions
    {
        public static void ShowNotification(this INotificationService notificationService, string title, string message)
        {
            notificationService.ShowNotification(new Notification { Title = title, Message = message });
        }
    }
}
