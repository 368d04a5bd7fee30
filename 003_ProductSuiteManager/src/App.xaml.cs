/*
 * The program's start: the log listeners and each part's ModuleInitializer (AppStart), then the
 * Orchestra shell service creates the ribbon shell, which runs the registered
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

            AppStart.Run();

            await ServiceLocator.Default.ResolveType<IShellService>().CreateAsync();
        }
    }
}
