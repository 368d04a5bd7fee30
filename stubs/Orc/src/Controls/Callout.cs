// Stand-in for Orc.Controls' callout, written for this project; holds only the members the project calls.
// A popup with a title and a description next to its placement target; it registers itself with the
// callout manager by name and closes after ShowTime.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Catel.IoC;

namespace Orc.Controls
{
    public class Callout : Popup
    {
        private readonly TextBlock _title = new TextBlock { FontWeight = FontWeights.Bold };
        private readonly TextBlock _description = new TextBlock { TextWrapping = TextWrapping.Wrap, MaxWidth = 300 };
        private readonly Button _closeButton = new Button { Content = "x", HorizontalAlignment = HorizontalAlignment.Right };
        private readonly DispatcherTimer _timer = new DispatcherTimer();

        public Callout()
        {
            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(_closeButton);
            panel.Children.Add(_title);
            panel.Children.Add(_description);
            Child = new Border { Child = panel, Background = SystemColors.InfoBrush, BorderBrush = SystemColors.ActiveBorderBrush, BorderThickness = new Thickness(1) };

            _closeButton.Click += (sender, e) => Hide();
            _timer.Tick += (sender, e) => Hide();

            Loaded += (sender, e) => ServiceLocator.Default.ResolveType<ICalloutManager>().Register(this);
            Unloaded += (sender, e) => ServiceLocator.Default.ResolveType<ICalloutManager>().Unregister(this);
        }

        public string CalloutName { get; set; }

        public string Title
        {
            get => _title.Text;
            set => _title.Text = value;
        }

        public string Description
        {
            get => _description.Text;
            set => _description.Text = value;
        }

        public bool IsClosable
        {
            get => _closeButton.Visibility == Visibility.Visible;
            set => _closeButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }

        public TimeSpan ShowTime { get; set; }

        /// <summary>
        /// The element the callout points at; callers pass what FindName gave them, and anything but a UIElement is no
        /// target.
        /// </summary>
        public new object PlacementTarget
        {
            get => base.PlacementTarget;
            set => base.PlacementTarget = value as UIElement;
        }

        public HorizontalAlignment TailHorizontalAlignment { get; set; }

        public void Show()
        {
            SetCurrentValue(IsOpenProperty, true);
            if (ShowTime > TimeSpan.Zero)
            {
                _timer.Interval = ShowTime;
                _timer.Start();
            }
        }

        public void Hide()
        {
            _timer.Stop();
            SetCurrentValue(IsOpenProperty, false);
        }
    }
}
