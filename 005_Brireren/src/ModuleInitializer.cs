using System.IO;
using System.Runtime.CompilerServices;
using Brireren.Deployments;
using Brireren.Hotfixing;
using Brireren.Providers;
using Brireren.Services;
using Catel.IoC;
using Catel.Logging;

/// <summary>
/// Used by the ModuleInit. All code inside the Initialize method is guaranteed to be executed before any other code is executed
/// in Catel.
/// </summary>
public static class ModuleInitializer
{
    /// <summary>
    /// Initializes the module.
    /// </summary>
    public static void Initialize()
    {
        var serviceLocator = ServiceLocator.Default;

        serviceLocator.RegisterType<ITypeDescriptionService, TypeDescriptionService>();
        serviceLocator.RegisterType<IFieldTypeRecognizerService, FieldTypeRecognizerService>();
        serviceLocator.RegisterType<IAppDetectorService, AppDetectorService>();
        serviceLocator.RegisterType<IFlexGridService, FlexGridService>();
        serviceLocator.RegisterType<IHighlightingService, HighlightingService>();
        serviceLocator.RegisterType<IHotfixService, HotfixService>();
        serviceLocator.RegisterType<IDeploymentCatalogService, DeploymentCatalogService>();

        try
        {
            RegisterUserColorsProvider(serviceLocator);
        }
        catch (FileNotFoundException ex)
        {
            // The user colours hold WPF colours: where WPF cannot load (the Linux test run) the provider is not registered.
            LogManager.GetLogger(typeof(ModuleInitializer)).Warning(ex, "WPF is not available, IUserColorsProvider is not registered");
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void RegisterUserColorsProvider(IServiceLocator serviceLocator)
    {
        serviceLocator.RegisterType<IUserColorsProvider, UserColorsProvider>();
    }
}
