using Catel.IoC;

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
        serviceLocator.RegisterType<Orchestra.Services.IRibbonService, ProductSuiteManager.Services.RibbonService>();
        serviceLocator.RegisterType<Orchestra.Services.IApplicationInitializationService, ProductSuiteManager.Services.ApplicationInitializationService>();
    }
}
