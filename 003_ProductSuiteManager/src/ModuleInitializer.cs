using Catel.IoC;
using Catel.Logging;

/// <summary>
/// Registers the application info, ribbon service and application initialization service with
/// Catel's default service locator, so Brireren.ApplicationInfo and the two Orchestra interfaces resolve
/// to these implementations.
/// </summary>
public static class ModuleInitializer
{
    public static void Initialize()
    {
        var serviceLocator = Catel.IoC.ServiceLocator.Default;
        serviceLocator.RegisterType<Brireren.ApplicationInfo, ProductSuiteManager.ProductSuiteManagerApplicationInfo>();
        serviceLocator.RegisterType<Orchestra.Services.IApplicationInitializationService, ProductSuiteManager.Services.ApplicationInitializationService>();

        try
        {
            RegisterRibbonService(serviceLocator);
        }
        catch (System.IO.FileNotFoundException ex)
        {
            // The ribbon service builds WPF views: where WPF cannot load (the Linux test run) it is not registered.
            LogManager.GetLogger(typeof(ModuleInitializer)).Warning(ex, "WPF is not available, IRibbonService is not registered");
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static void RegisterRibbonService(IServiceLocator serviceLocator)
    {
        serviceLocator.RegisterType<Orchestra.Services.IRibbonService, ProductSuiteManager.Services.RibbonService>();
    }
}
