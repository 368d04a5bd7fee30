// Stand-in for the default service registrations of Catel's MVVM library (Catel.Services), written for this project;
// registers the UI services and MVVM helpers the project resolves, unless already registered.
using System.Runtime.CompilerServices;
using Catel.IoC;
using Catel.MVVM;

namespace Catel.Services
{
    internal static class CatelMvvmServicesRegistration
    {
        [ModuleInitializer]
        internal static void Register()
        {
            var serviceLocator = ServiceLocator.Default;

            serviceLocator.RegisterTypeIfNotYetRegistered<ICommandManager, CommandManager>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IViewModelFactory, ViewModelFactory>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IViewModelManager, ViewModelManager>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IDispatcherService, DispatcherService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IMessageService, MessageService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IUIVisualizerService, UIVisualizerService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IPleaseWaitService, PleaseWaitService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<INavigationService, NavigationService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<IClipboardService, ClipboardService>();
            serviceLocator.RegisterTypeIfNotYetRegistered<ISelectDirectoryService, SelectDirectoryService>();
        }
    }
}
