using System.Reflection;
using System.Threading.Tasks;
using Brireren.CrashReporting;
using Brireren.ViewModels;
using Brireren.Wizards.Welcome.Models;
using Brireren.Wizards.Welcome.ViewModels;
using Catel.IoC;
using Catel.MVVM;
using Xunit;

namespace Brireren.Tests.Apps
{
    /// <summary>
    /// The welcome wizard's crash reporting page shows the crash reporting settings view inside its own view: the
    /// settings view model is nested in the page view model, as the settings view registers it when it loads there.
    /// </summary>
    public class NestedViewModelTests : AppsTest
    {
        private static async Task<(CrashReportingWizardPageViewModel Page, CrashReportingSettingsViewModel Settings)> ShowCrashReportingPageAsync()
        {
            ServiceLocator.Default.RegisterType<ICrashReportingModeService, CrashReportingModeService>();
            var typeFactory = Resolve<ITypeFactory>();
            var page = typeFactory.CreateInstance<CrashReportingWizardPage>();
            var pageViewModel = typeFactory.CreateInstanceWithParametersAndAutoCompletion<CrashReportingWizardPageViewModel>(page);
            var settingsViewModel = typeFactory.CreateInstance<CrashReportingSettingsViewModel>();
            await pageViewModel.InitializeViewModelAsync();
            await settingsViewModel.InitializeViewModelAsync();

            // What the settings view does when it loads inside the page's view (the user control needs WPF).
            typeof(ViewModelBase).GetMethod("RegisterChildViewModel", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(pageViewModel, new object[] { settingsViewModel });
            return (pageViewModel, settingsViewModel);
        }

        [Fact]
        public async Task TheCrashReportingChoiceIsKeptWhenTheWizardPageIsSaved()
        {
            var (page, settings) = await ShowCrashReportingPageAsync();
            settings.IsFull = true;

            Assert.True(await page.SaveViewModelAsync());

            Assert.Equal(CrashReportingMode.Full, Resolve<ICrashReportingModeService>().Mode);
        }
    }
}
