// Stand-in for Orc.Notifications' default service registrations, written for this project.
using System.Runtime.CompilerServices;
using Catel.IoC;

namespace Orc.Notifications
{
    internal static class NotificationsRegistrations
    {
        [ModuleInitializer]
        internal static void Register()
        {
            WpfRegistration.Register(serviceLocator =>
            {
                serviceLocator.RegisterTypeIfNotYetRegistered<INotificationService, NotificationService>();
            });
        }
    }
}
