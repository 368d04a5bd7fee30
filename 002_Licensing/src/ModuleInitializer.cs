using Catel.IoC;
using Catel.Services;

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

        // Override Orc.LicenseManager so we can provide a custom header
        serviceLocator.RegisterType<Orc.LicenseManager.ILicenseInfoService, Brireren.Licensing.LicenseInfoService>();

        var languageService = serviceLocator.ResolveType<ILanguageService>();
        languageService.RegisterLanguageSource(new LanguageResourceSource("Brireren.Licensing", "Brireren.Licensing.Properties", "Resources"));
    }
}
