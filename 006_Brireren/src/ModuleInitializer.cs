/*
 * Registers this assembly's resource strings with the language service and maps
 * IRibbonInteractionService to RibbonInteractionService; this must run before
 * ShellInitializationHelper resolves that service after the shell is created.
 */
using Catel.IoC;
using Catel.Services;
using Brireren.Properties;
using Brireren.Services;
using System.Runtime.CompilerServices;

public static class ModuleInitializer
{
    public static void Initialize()
    {
        var serviceLocator = ServiceLocator.Default;

        var languageService = serviceLocator.ResolveType<ILanguageService>();
        languageService.RegisterLanguageSource(new LanguageResourceSource("Brireren.Ui.Apps.Shell.Ribbon.Fluent", "Brireren.Properties", "Resources"));

        serviceLocator.RegisterType<IRibbonInteractionService, RibbonInteractionService>();
    }
}
