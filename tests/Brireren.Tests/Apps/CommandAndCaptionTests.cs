using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Brireren.ViewModels;
using Catel.Data;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using Orc.Controls;
using Xunit;

namespace Brireren.Tests.Apps
{
    /// <summary>
    /// The validation window's commands and the captions the parts ask of the language service, after the program's start
    /// (every part's ModuleInitializer in the program's order; then the test's project services, which need no WPF).
    /// </summary>
    public class CommandAndCaptionTests : AppsTest
    {
        public CommandAndCaptionTests()
        {
            Parts.Initialize(global::ProductSuiteManager.AppStart.Parts);
            RegisterServices();
        }

        [Fact]
        public async Task TheValidationWindowsOpenAndCopyEnableOnceItsResultsListIsShown()
        {
            var validationContext = new ValidationContext();
            validationContext.Add(BusinessRuleValidationResult.CreateError("The data source is missing"));
            var viewModel = TypeFactory.Default.CreateInstanceWithParametersAndAutoCompletion<ValidationViewModel>(validationContext);
            await viewModel.InitializeViewModelAsync();

            // The window's buttons are built before the results list: they re-ask only when the command says it changed.
            bool? openEnabled = null, copyEnabled = null;
            viewModel.Open.CanExecuteChanged += (sender, e) => openEnabled = viewModel.Open.CanExecute(null);
            viewModel.Copy.CanExecuteChanged += (sender, e) => copyEnabled = viewModel.Copy.CanExecute(null);
            Assert.False(viewModel.Open.CanExecute(null));

            // What the results list in the window's view does when it gets the context (the user control needs WPF).
            var list = ServiceLocator.Default.ResolveType<IViewModelFactory>().CreateViewModel(typeof(ValidationContextViewModel), viewModel.ValidationContext);
            typeof(ViewModelBase).GetMethod("RegisterChildViewModel", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(viewModel, new object[] { list });

            Assert.True(openEnabled);
            Assert.True(copyEnabled);
        }

        [Fact]
        public void EveryCaptionThePartsAskForResolves()
        {
            var root = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(root.FullName, "Brireren.sln")))
            {
                root = root.Parent;
            }

            var folders = root.GetDirectories().Where(x => Regex.IsMatch(x.Name, @"^\d{3}_|^stubs$"));
            var files = folders.SelectMany(x => x.EnumerateFiles("*.*", SearchOption.AllDirectories))
                .Where(x => (x.Extension == ".cs" || x.Extension == ".xaml") && !x.FullName.Contains($"{Path.DirectorySeparatorChar}obj{Path.DirectorySeparatorChar}") && !x.FullName.Contains($"{Path.DirectorySeparatorChar}bin{Path.DirectorySeparatorChar}"));
            var names = files.SelectMany(x => Regex.Matches(File.ReadAllText(x.FullName), x.Extension == ".xaml"
                    ? @"LanguageBinding\s+(?:ResourceName\s*=\s*)?(\w+)"
                    : @"(?:LanguageHelper|[lL]anguageService)\.GetString\(\s*""(\w+)""").Select(m => m.Groups[1].Value))
                .Distinct().ToList();

            var languageService = ServiceLocator.Default.ResolveType<ILanguageService>();
            Assert.Contains("Close", names);
            Assert.Contains("Controls_ValidationContextControl_Open", names);
            Assert.Empty(names.Where(x => languageService.GetString(x) is null));
        }
    }
}
