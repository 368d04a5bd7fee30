/*
 * The program's start: runs each part's ModuleInitializer, lowest part first, then asks the
 * Orchestra shell service to create the ribbon shell, which runs the registered
 * IApplicationInitializationService stages around it.
 */
namespace ProductSuiteManager
{
    using System.Windows;
    using Catel.IoC;
    using Orchestra.Services;

    public partial class App : Application
    {
        protected override async void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // ModuleInitializer is a global class in every part, so each is reached through its assembly.
            foreach (var typeOfPart in new[] { typeof(Brireren.DataValidation.IDataSource), typeof(Brireren.Licensing.LicenseInfo), typeof(Brireren.ShellActivatedActionQueue),
                typeof(Brireren.DocumentationUrls), typeof(Brireren.Services.IRibbonInteractionService), typeof(Brireren.Printing.PrintContext),
                typeof(Brireren.DataValidation.Validator), typeof(App) })
            {
                typeOfPart.Assembly.GetType("ModuleInitializer", true).GetMethod("Initialize").Invoke(null, null);
            }

            await ServiceLocator.Default.ResolveType<IShellService>().CreateAsync();
        }
    }
}
