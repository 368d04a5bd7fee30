// Stand-in for Orc.Wizard's wizard service, written for this project; holds only the members the project calls.
// Shows the wizard in a plain WPF window: the current page's view (found by naming convention,
// Models.XWizardPage -> ViewModels.XWizardPageViewModel and Views.XWizardPageView) with Back,
// Next, Finish and Cancel buttons.
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Catel.IoC;
using Catel.Logging;

namespace Orc.Wizard
{
    public class WizardService : IWizardService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(WizardService));

        private readonly ITypeFactory _typeFactory;

        public WizardService(ITypeFactory typeFactory)
        {
            _typeFactory = typeFactory;
        }

        public async Task<bool?> ShowWizardAsync(IWizard wizard)
        {
            await wizard.InitializeAsync();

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
                Title = wizard.Title,
                Content = grid,
                MinWidth = wizard.MinSize.Width,
                MinHeight = wizard.MinSize.Height,
                MaxWidth = wizard.MaxSize.Width,
                MaxHeight = wizard.MaxSize.Height,
                ResizeMode = wizard.ResizeMode,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            window.RegisterName(helpButton.Name, helpButton);

            void Update()
            {
                content.Content = CreateView(wizard.CurrentPage);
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
                window.DialogResult = true;
            };

            Update();

            var result = window.ShowDialog() == true;
            if (!result)
            {
                await wizard.CancelAsync();
            }

            await wizard.CloseAsync();

            Log.Debug("Wizard '{0}' closed with result '{1}'", wizard.GetType().Name, result);
            return result;
        }

        private object CreateView(IWizardPage page)
        {
            if (page is null)
            {
                return null;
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
                view.DataContext = _typeFactory.CreateInstanceWithParametersAndAutoCompletion(viewModelType, page);
            }

            return view;
        }
    }
}
