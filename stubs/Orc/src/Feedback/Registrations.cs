// Stand-in for Orc.Feedback's default service registrations, written for this project.
using System.Runtime.CompilerServices;
using Catel.IoC;

namespace Orc.Feedback
{
    internal static class FeedbackRegistrations
    {
        [ModuleInitializer]
        internal static void Register()
        {
            ServiceLocator.Default.RegisterTypeIfNotYetRegistered<IFeedbackService, FeedbackService>();
        }
    }
}
