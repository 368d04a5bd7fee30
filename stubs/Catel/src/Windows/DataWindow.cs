// Stand-in for Catel's DataWindow (Catel.Windows), written for this project; holds only the members the project calls.
// The data context (a view model, or a model from which the view model of the conventional type is built) gives the
// view model, which is initialized when the window loads. OK saves and closes the view model, Cancel (or closing the
// window) cancels and closes it; the window closes when its view model closes. Custom mode shows no buttons.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Catel.MVVM;

namespace Catel.Windows
{
    public class DataWindow : Window
    {
        private readonly DataWindowMode _mode;
        private readonly List<DataWindowButton> _additionalButtons;
        private readonly DataWindowDefaultButton _defaultButton;
        private DockPanel _wrapper;
        private ViewModelBase _subscribedViewModel;

        public DataWindow()
            : this(DataWindowMode.OkCancel)
        {
        }

        public DataWindow(DataWindowMode mode, IEnumerable<DataWindowButton> additionalButtons = null, DataWindowDefaultButton defaultButton = DataWindowDefaultButton.OK,
            bool setOwnerAndFocus = true, InfoBarMessageControlGenerationMode infoBarMessageControlGenerationMode = InfoBarMessageControlGenerationMode.Inline, bool focusFirstControl = true)
        {
            _mode = mode;
            _additionalButtons = additionalButtons?.ToList() ?? new List<DataWindowButton>();
            _defaultButton = defaultButton;

            if (setOwnerAndFocus && Application.Current is not null && Application.Current.Dispatcher.CheckAccess())
            {
                var owner = Application.Current.GetActiveWindow();
                if (owner is not null && !ReferenceEquals(owner, this))
                {
                    Owner = owner;
                    WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
            }

            SizeToContent = SizeToContent.WidthAndHeight;
            DataContextChanged += (sender, e) => UpdateViewModel();
            Loaded += async (sender, e) =>
            {
                if (ViewModel is not null)
                {
                    await ViewModel.InitializeViewModelAsync();
                }
            };
        }

        public IViewModel ViewModel { get; private set; }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);

            if (_mode == DataWindowMode.Custom || ReferenceEquals(newContent, _wrapper) || newContent is not UIElement element)
            {
                return;
            }

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            foreach (var button in _additionalButtons)
            {
                buttons.Children.Add(new Button { Content = button.Text, Command = button.Command, Margin = new Thickness(4) });
            }

            if (_mode != DataWindowMode.Close)
            {
                var ok = new Button { Content = "OK", IsDefault = _defaultButton == DataWindowDefaultButton.OK, Margin = new Thickness(4), MinWidth = 75 };
                ok.Click += async (sender, e) => await (ViewModel?.SaveAndCloseViewModelAsync() ?? System.Threading.Tasks.Task.FromResult(true));
                buttons.Children.Add(ok);
            }

            var cancel = new Button { Content = _mode == DataWindowMode.Close ? "Close" : "Cancel", IsCancel = true, Margin = new Thickness(4), MinWidth = 75 };
            cancel.Click += async (sender, e) =>
            {
                if (ViewModel is null)
                {
                    Close();
                    return;
                }

                await ViewModel.CancelAndCloseViewModelAsync();
            };
            buttons.Children.Add(cancel);

            _wrapper = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Bottom);
            _wrapper.Children.Add(buttons);
            _wrapper.Children.Add(element is FrameworkElement ? element : new ContentControl { Content = element });
            Content = _wrapper;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            if (!e.Cancel && ViewModel is not null && !ViewModel.IsClosed)
            {
                _ = ViewModel.CancelAndCloseViewModelAsync();
            }
        }

        private void UpdateViewModel()
        {
            var viewModel = ViewModelLocator.GetOrCreate(GetType(), DataContext, out var created);
            if (created)
            {
                // The built view model becomes the data context; this runs once more and keeps it.
                DataContext = viewModel;
                return;
            }

            if (_subscribedViewModel is not null)
            {
                _subscribedViewModel.Closed -= OnViewModelClosed;
            }

            ViewModel = viewModel;
            _subscribedViewModel = viewModel as ViewModelBase;
            if (_subscribedViewModel is not null)
            {
                _subscribedViewModel.Closed += OnViewModelClosed;
            }

            if (viewModel is not null && IsLoaded)
            {
                _ = viewModel.InitializeViewModelAsync();
            }
        }

        private void OnViewModelClosed(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!IsVisible)
                {
                    return;
                }

                try
                {
                    DialogResult = _subscribedViewModel?.CloseResult;
                }
                catch (InvalidOperationException)
                {
                    // Not shown as a dialog.
                    Close();
                }
            }));
        }
    }
}
