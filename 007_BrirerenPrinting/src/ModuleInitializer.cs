/*
 * Registers the three printing services against their interfaces in Catel's default service
 * locator, then adds this assembly's resource strings as a language source for localized text.
 */
using Catel.IoC;
using Catel.Logging;
using Brireren.Printing;

public static class ModuleInitializer
{
    public static void Initialize()
    {
        var serviceLocator = ServiceLocator.Default;

        serviceLocator.RegisterType<IPrinterService, PrinterService>();
        serviceLocator.RegisterType<IPrintService, PrintService>();
        serviceLocator.RegisterType<IPrinterStatusService, PrinterStatusService>();

        var languageService = serviceLocator.ResolveType<Catel.Services.ILanguageService>();
        languageService.RegisterLanguageSource(new Catel.Services.LanguageResourceSource("Brireren.Printing", "Brireren.Printing.Properties", "Resources"));
    }
}
