/*
 * Delays generating a page image until the page scrolls into view inside its list. Scroll changes,
 * view model changes and size changes each restart a 10 ms timer. When the timer fires once,
 * CheckVisibilityAsync tests whether this view overlaps the scroll viewer's viewport. If it does
 * and the view model has no image yet, the view model is asked to generate one. ZoomLevel is
 * mapped two-way to the view model's ZoomLevel, with the view's value winning.
 */
namespace Brireren.Printing.Views
{
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Threading;
    using Catel.Logging;
    using Catel.MVVM.Views;
    using Catel.Windows;
    using Catel.Windows.Controls;
    using ViewModels;

    public partial class PrintResourceView : Catel.Windows.Controls.UserControl
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(PrintResourceView));

        public static readonly DependencyProperty ZoomLevelProperty = DependencyProperty.Register(nameof(ZoomLevel),
            typeof(double), typeof(PrintResourceView), new FrameworkPropertyMetadata(1.0,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));


        private readonly DispatcherTimer _dispatcherTimer;
        /// <summary>
        /// First ItemsControl ancestor, found once and never cleared in this class.
        /// </summary>
        private ItemsControl _containerCache;
        private ScrollViewer _scrollViewer;

        static PrintResourceView()
        {
            typeof(PrintResourceView).AutoDetectViewPropertiesToSubscribe();
        }

        public PrintResourceView()
        {
            InitializeComponent();

            // The timer debounces the checks. A burst of scroll events less than 10 ms apart keeps
            // restarting it, so only one check runs after they settle.
            _dispatcherTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(10) };
            _dispatcherTimer.Tick += OnDispatcherTimerTick;
        }

        [ViewToViewModel("ZoomLevel", MappingType = ViewToViewModelMappingType.TwoWayViewWins)]
        public double ZoomLevel
        {
            get { return (double)GetValue(ZoomLevelProperty); }
            set { SetValue(ZoomLevelProperty, value); }
        }

        protected override void OnLoaded(EventArgs e)
        {
            base.OnLoaded(e);

            var container = GetContainer();
            if (container is not null)
            {
                // The scroll viewer is looked up from the container, which is the same lookup
                // IsUserVisible does later.
                _scrollViewer = container.FindLogicalOrVisualAncestorByType<ScrollViewer>();
                if (_scrollViewer is not null)
                {
                    _scrollViewer.ScrollChanged += OnScrollViewerScrollChanged;
                }
            }

            LayoutUpdated += OnLayoutUpdated;
        }

        protected override void OnUnloaded(EventArgs e)
        {
            _dispatcherTimer.Stop();

            // The scroll viewer's event holds a reference to this view until the handler is
            // removed.
            LayoutUpdated -= OnLayoutUpdated;

            if (_scrollViewer is not null)
            {
                _scrollViewer.ScrollChanged -= OnScrollViewerScrollChanged;
            }

            base.OnUnloaded(e);
        }

        private void OnScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScheduleVisibilityCheck();
        }

        private async void OnDispatcherTimerTick(object sender, EventArgs e)
        {
            // The timer is stopped first, so each scheduling leads to exactly one tick.
            _dispatcherTimer.Stop();

            await CheckVisibilityAsync();
        }

        private void OnLayoutUpdated(object sender, EventArgs e)
        {
        }

        protected override void OnViewModelChanged()
        {
            base.OnViewModelChanged();

            ScheduleVisibilityCheck();
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            ScheduleVisibilityCheck();
        }

        private async void ScheduleVisibilityCheck()
        {
            // Stopping and then starting the timer restarts the 10 ms countdown instead of keeping
            // an earlier one.
            if (_dispatcherTimer.IsEnabled)
            {
                _dispatcherTimer.Stop();
            }

            // While the view is not loaded, the timer stays stopped and no check is pending.
            if (!IsLoaded)
            {
                return;
            }

            _dispatcherTimer.Start();
        }

        private async Task CheckVisibilityAsync()
        {
            // Any exception from the checks or from image generation is logged, not rethrown. The
            // page then keeps no image until a later scheduled check tries again.
            try
            {
                if (ViewModel is not PrintResourceViewModel viewModel)
                {
                    return;
                }

                // Once an image exists, later checks do nothing, so each view model generates its
                // image at most once successfully.
                if (viewModel.Image is not null)
                {
                    return;
                }

                if (!IsLoaded)
                {
                    return;
                }

                // A view with neither a parent nor a templated parent is not in a tree, so
                // visibility cannot be measured.
                if (Parent is null && TemplatedParent is null)
                {
                    return;
                }

                var size = RenderSize;
                if (size.Width <= 0 || size.Height <= 0)
                {
                    return;
                }

                if (IsVisibleToUser())
                {
                    Log.Debug($"[{viewModel.Tag}] Visible to user");
                    await viewModel.GenerateImageAsync();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to check visibility or generate the image");
            }
        }

        private ItemsControl GetContainer()
        {
            if (_containerCache is null)
            {
                _containerCache = this.FindLogicalOrVisualAncestorByType<ItemsControl>();
            }

            return _containerCache;
        }

        /// <summary>
        /// Without an ItemsControl ancestor, the view counts as visible, so its image is generated
        /// as soon as the other checks pass.
        /// </summary>
        protected bool IsVisibleToUser()
        {
            var container = GetContainer();
            if (container is not null)
            {
                var visible = IsUserVisible(this, container);
                if (!visible)
                {
                    return false;
                }
            }

            return true;
        }

        private bool IsUserVisible(FrameworkElement element, FrameworkElement container)
        {
            if (!container.IsVisible || !element.IsVisible)
            {
                return false;
            }

            var bounds = new Rect();

            var containerSize = new Size(container.ActualWidth, container.ActualHeight);
            // The element's own rectangle is mapped into the container's coordinates.
            var elementBounds = element.TransformToAncestor(container).TransformBounds(new Rect(0.0, 0.0,
                element.ActualWidth, element.ActualHeight));

            var scrollViewer = container.FindLogicalOrVisualAncestorByType<ScrollViewer>();
            if (scrollViewer is not null)
            {
                // The viewport is the scroll offsets plus the viewer's size. For example,
                // VerticalOffset 1000 with height 600 gives a viewport from 1000 to 1600, so a
                // page from 1200 to 2000 overlaps it.
                bounds = new Rect(scrollViewer.HorizontalOffset, scrollViewer.VerticalOffset,
                    scrollViewer.ActualWidth, scrollViewer.ActualHeight);
            }
            else
            {
                // Without a scroll viewer, the container's full area from its origin is used.
                bounds = new Rect(containerSize);
            }

            // The comparisons are strict, so a page whose bottom edge only touches the top of the
            // viewport does not count as visible.
            var visible = elementBounds.Left < bounds.Right && elementBounds.Right > bounds.Left &&
                          elementBounds.Top < bounds.Bottom && elementBounds.Bottom > bounds.Top;

            return visible;
        }
    }
}
