// Stand-in for Orc.Wizard's wizard service, written for this project; holds only the members the project calls.
// Shows the wizard in a plain WPF window: the current page's view (found by naming convention,
// Models.XWizardPage -> ViewModels.XWizardPageViewModel and Views.XWizardPageView) with Back,
// Next, Finish and Cancel buttons. The page view model is built as view models are built (the page
// handed in where a constructor takes it) and kept on the page, so the wizard can validate and save it;
// the summary page lists the summaries of the other pages. The wizard is initialized once its window is
// shown, so it can find the window's named help button.
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Catel.Logging;
using Catel.MVVM;

namespace Orc.Wizard
{
    public class WizardService : IWizardService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(WizardService));

        private readonly IViewModelFactory _viewModelFactory;

        public WizardService(IViewModelFactory viewModelFactory)
        {
            _viewModelFactory = viewModelFactory;
        }

        public async Task<bool?> ShowWizardAsync(IWizard wizard)
        {
            var content = new ContentControl();
            var backButton = new Button { Content = "Back", Margin = new Thickness(4) };
            var nextButton = new Button { Content = "Next", Margin = new Thickness(4) };
            var finishButton = new Button { Content = "Finish", Margin = new Thickness(4) };
            var cancelButton = new Button { Content = "Cancel", Margin = new Thickness(4), IsCancel = true };
            var helpButton = new Button { Name = "PART_HelpButton", Content = "Help", Margin = new Thickness(4), Visibility = wizard.IsHelpVisible ? Visibility.Visible : Visibility.Collapsed };

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            foreach (var button in new[] { helpButton, backButton, nextButton, finishButton, cancelButton })
            {
                buttons.Children.Add(button);
            }

            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Grid.SetRow(buttons, 1);
            grid.Children.Add(content);
            grid.Children.Add(buttons);

            var window = new Window
            {
                Title = wizard.Title ?? string.Empty,
                Content = grid,
                MinWidth = wizard.MinSize.Width,
                MinHeight = wizard.MinSize.Height,
                MaxWidth = wizard.MaxSize.Width,
                MaxHeight = wizard.MaxSize.Height,
                ResizeMode = wizard.ResizeMode,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            NameScope.SetNameScope(window, new NameScope());
            window.RegisterName(helpButton.Name, helpButton);

            IWizardPage shownPage = null;

            void Update()
            {
                // A page that is still current (its view model has errors) keeps its view and view model.
                if (!ReferenceEquals(shownPage, wizard.CurrentPage))
                {
                    CloseViewModel(shownPage);
                    shownPage = wizard.CurrentPage;
                    content.Content = CreateView(shownPage);
                }

                backButton.IsEnabled = wizard.CanMoveBack;
                nextButton.IsEnabled = wizard.CanMoveForward;
                finishButton.IsEnabled = wizard.CanResume;
                helpButton.IsEnabled = wizard.CanShowHelp;
            }

            backButton.Click += async (sender, e) => { await wizard.MoveBackAsync(); Update(); };
            nextButton.Click += async (sender, e) => { await wizard.MoveForwardAsync(); Update(); };
            helpButton.Click += async (sender, e) => await wizard.ShowHelpAsync();
            finishButton.Click += async (sender, e) =>
            {
                await wizard.ResumeAsync();
                if (wizard.CurrentPage?.ViewModel is ViewModelBase { IsSaved: false })
                {
                    return;
                }

                window.DialogResult = true;
            };
            window.Loaded += async (sender, e) =>
            {
                await wizard.InitializeAsync();
                Update();
            };

            var result = window.ShowDialog() == true;
            CloseViewModel(shownPage);
            if (!result)
            {
                await wizard.CancelAsync();
            }

            await wizard.CloseAsync();

            Log.Debug("Wizard '{0}' closed with result '{1}'", wizard.GetType().Name, result);
            return result;
        }

        private static void CloseViewModel(IWizardPage page)
        {
            if (page?.ViewModel is { IsClosed: false } viewModel)
            {
                _ = viewModel.CloseViewModelAsync(null);
            }
        }

        private object CreateView(IWizardPage page)
        {
            if (page is null)
            {
                return null;
            }

            if (page is SummaryWizardPage summaryPage)
            {
                var summaries = new StackPanel { Margin = new Thickness(4) };
                summaries.Children.Add(new TextBlock { Text = summaryPage.Description, TextWrapping = TextWrapping.Wrap });
                foreach (var summary in summaryPage.GetSummaries())
                {
                    summaries.Children.Add(new TextBlock { Text = summary.Title, Margin = new Thickness(0, 8, 0, 0) });
                    summaries.Children.Add(new TextBlock { Text = summary.Summary, TextWrapping = TextWrapping.Wrap });
                }

                return new ScrollViewer { Content = summaries };
            }

            var pageType = page.GetType();
            var baseName = pageType.FullName.Replace(".Models.", ".{0}.");
            var viewModelType = pageType.Assembly.GetType(string.Format(baseName, "ViewModels") + "ViewModel");
            var viewType = pageType.Assembly.GetType(string.Format(baseName, "Views") + "View");
            if (viewType is null)
            {
                Log.Warning("No view found for wizard page '{0}'", pageType.Name);
                return new TextBlock { Text = page.Description };
            }

            var view = (FrameworkElement)Activator.CreateInstance(viewType);
            if (viewModelType is not null)
            {
                page.ViewModel = _viewModelFactory.CreateViewModel(viewModelType, page);
                view.DataContext = page.ViewModel;
            }

            return view;
        }
    }
}
