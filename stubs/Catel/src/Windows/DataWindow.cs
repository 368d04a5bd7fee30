// Stand-in for Catel's DataWindow (Catel.Windows), written for this project; holds only the members the project calls.
// A window around a view model: it initializes the view model when loaded, adds a button row (OK/Cancel, Close or the
// custom buttons; its own captions are Catel's strings from the language service) below the content, saves or cancels
// and closes the view model from the buttons, closes itself when the view model closes, and cancels and closes a view
// model that is still open when the window closes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Catel.MVVM;

namespace Catel.Windows
{
    public class DataWindow : Window
    {
        private readonly List<DataWindowButton> _buttons = new List<DataWindowButton>();
        private readonly DataWindowMode _mode;
        private IViewModel _subscribedViewModel;
        private bool _buttonsAdded;
        private bool _isClosed;

        public DataWindow()
            : this(null, DataWindowMode.OkCancel)
        {
        }

        public DataWindow(DataWindowMode mode, IEnumerable<DataWindowButton> additionalButtons = null,
            DataWindowDefaultButton defaultButton = DataWindowDefaultButton.OK, bool setOwnerAndFocus = true,
            InfoBarMessageControlGenerationMode infoBarMessageControlGenerationMode = InfoBarMessageControlGenerationMode.Inline,
            bool focusFirstControl = true)
            : this(null, mode, additionalButtons, defaultButton, setOwnerAndFocus, infoBarMessageControlGenerationMode, focusFirstControl)
        {
        }

        public DataWindow(IViewModel viewModel)
            : this(viewModel, DataWindowMode.OkCancel)
        {
        }

        /// <summary>
        /// The defaultButton, setOwnerAndFocus, infoBarMessageControlGenerationMode and
        /// focusFirstControl arguments are taken but not used in this stub. Catel's DataWindow uses
        /// them: it marks the chosen button as the default, sets the window's owner and gives it
        /// focus, adds an info bar that shows validation messages, and focuses the first control.
        /// </summary>
        public DataWindow(IViewModel viewModel, DataWindowMode mode, IEnumerable<DataWindowButton> additionalButtons = null,
            DataWindowDefaultButton defaultButton = DataWindowDefaultButton.OK, bool setOwnerAndFocus = true,
            InfoBarMessageControlGenerationMode infoBarMessageControlGenerationMode = InfoBarMessageControlGenerationMode.Inline,
            bool focusFirstControl = true)
        {
            _mode = mode;
            if (additionalButtons is not null)
            {
                _buttons.AddRange(additionalButtons);
            }

            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;

            Loaded += OnLoaded;
            Closed += OnClosed;

            // The view model handed to the constructor is the window's from the start: OnViewModelChanged reports only a later
            // change, so a derived window's constructor, which has not run yet, handles its own view model once.
            if (viewModel is not null)
            {
                DataContext = viewModel;
                SubscribeToViewModel(viewModel, false);
            }

            DataContextChanged += (sender, e) => SubscribeToViewModel(e.NewValue as IViewModel, true);
        }

        public IViewModel ViewModel => DataContext as IViewModel;

        protected void AddCustomButton(DataWindowButton dataWindowButton)
        {
            Argument.IsNotNull(nameof(dataWindowButton), dataWindowButton);

            _buttons.Add(dataWindowButton);
        }

        protected virtual void OnViewModelChanged()
        {
        }

        protected virtual bool OnOkCanExecute() => ViewModel is null || !ViewModel.IsClosed;

        protected virtual async Task OnOkExecuteAsync()
        {
            if (ViewModel is ViewModelBase viewModelBase)
            {
                await viewModelBase.SaveAndCloseViewModelAsync();
                return;
            }

            CloseWindow(true);
        }

        protected virtual bool OnCancelCanExecute() => true;

        protected virtual async Task OnCancelExecuteAsync()
        {
            if (ViewModel is ViewModelBase viewModelBase)
            {
                await viewModelBase.CancelAndCloseViewModelAsync();
                return;
            }

            CloseWindow(false);
        }

        protected virtual async Task OnApplyExecuteAsync()
        {
            if (ViewModel is not null)
            {
                await ViewModel.SaveViewModelAsync();
            }
        }

        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            AddButtonRow();

            if (ViewModel is not null)
            {
                await ViewModel.InitializeViewModelAsync();
            }
        }

        private async void OnClosed(object sender, EventArgs e)
        {
            _isClosed = true;

            var viewModel = ViewModel;
            if (viewModel is not null && !viewModel.IsClosed)
            {
                await viewModel.CancelViewModelAsync();
                await viewModel.CloseViewModelAsync(false);
            }
        }

        private void SubscribeToViewModel(IViewModel viewModel, bool raiseViewModelChanged)
        {
            if (_subscribedViewModel is not null)
            {
                _subscribedViewModel.Closed -= OnViewModelClosed;
            }

            _subscribedViewModel = viewModel;

            if (viewModel is not null)
            {
                viewModel.Closed += OnViewModelClosed;
                if (!string.IsNullOrEmpty(viewModel.Title))
                {
                    Title = viewModel.Title;
                }
            }

            if (raiseViewModelChanged)
            {
                OnViewModelChanged();
            }
        }

        private void OnViewModelClosed(object sender, ViewModelClosedEventArgs e) => CloseWindow(e.Result);

        private void CloseWindow(bool? result)
        {
            if (_isClosed || !IsLoaded)
            {
                return;
            }

            _isClosed = true;

            try
            {
                DialogResult = result;
            }
            catch (InvalidOperationException)
            {
                // Not shown as a dialog
                Close();
            }
        }

        private void AddButtonRow()
        {
            if (_buttonsAdded)
            {
                return;
            }

            _buttonsAdded = true;

            var buttons = new List<DataWindowButton>();
            switch (_mode)
            {
                case DataWindowMode.OkCancel:
                    buttons.Add(DataWindowButton.FromAsync(LanguageHelper.GetString("OK"), OnOkExecuteAsync, OnOkCanExecute));
                    buttons.Add(DataWindowButton.FromAsync(LanguageHelper.GetString("Cancel"), OnCancelExecuteAsync, OnCancelCanExecute));
                    break;

                case DataWindowMode.OkCancelApply:
                    buttons.Add(DataWindowButton.FromAsync(LanguageHelper.GetString("OK"), OnOkExecuteAsync, OnOkCanExecute));
                    buttons.Add(DataWindowButton.FromAsync(LanguageHelper.GetString("Cancel"), OnCancelExecuteAsync, OnCancelCanExecute));
                    buttons.Add(DataWindowButton.FromAsync(LanguageHelper.GetString("Apply"), OnApplyExecuteAsync, OnOkCanExecute));
                    break;

                case DataWindowMode.Close:
                    buttons.Add(DataWindowButton.FromAsync(LanguageHelper.GetString("Close"), OnOkExecuteAsync, OnOkCanExecute));
                    break;
            }

            buttons.AddRange(_buttons);
            if (buttons.Count == 0)
            {
                return;
            }

            var buttonPanel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(6)
            };

            foreach (var dataWindowButton in buttons)
            {
                var button = new Button
                {
                    Content = dataWindowButton.Text,
                    MinWidth = 75,
                    Margin = new Thickness(6, 0, 0, 0),
                    Command = dataWindowButton.Command ?? FindViewModelCommand(dataWindowButton.CommandName)
                };

                buttonPanel.Children.Add(button);
            }

            var content = Content;
            Content = null;

            var dockPanel = new DockPanel { LastChildFill = true };
            DockPanel.SetDock(buttonPanel, Dock.Bottom);
            dockPanel.Children.Add(buttonPanel);
            if (content is UIElement element)
            {
                dockPanel.Children.Add(element);
            }
            else if (content is not null)
            {
                dockPanel.Children.Add(new ContentControl { Content = content });
            }

            Content = dockPanel;
        }

        private ICommand FindViewModelCommand(string commandName)
        {
            var viewModel = ViewModel;
            if (viewModel is null || string.IsNullOrEmpty(commandName))
            {
                return null;
            }

            var property = viewModel.GetType().GetProperties().FirstOrDefault(x => x.Name == commandName && typeof(ICommand).IsAssignableFrom(x.PropertyType));
            return property?.GetValue(viewModel) as ICommand;
        }
    }
}
