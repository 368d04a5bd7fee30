/*
 * Mirrors a ScrollViewer's horizontal and vertical offsets into two bindable properties and back.
 * Setting either property scrolls the viewer, and scrolling the viewer writes the new offsets into
 * the properties with SetCurrentValue, which leaves any bindings on them in place. The properties
 * are seeded from the viewer when it loads, and the scroll subscription lasts only from load until
 * unload.
 */
namespace Brireren.Printing
{
    using System.Windows;
    using System.Windows.Controls;
    using Catel.Windows.Interactivity;

    public class TwoWayScrollViewerOffsetBindingBehavior : BehaviorBase<ScrollViewer>
    {
        #region VerticalOffset property

        public static readonly DependencyProperty VerticalOffsetProperty = DependencyProperty.Register(nameof(VerticalOffset), typeof(double), typeof(TwoWayScrollViewerOffsetBindingBehavior), new PropertyMetadata(0d, (sender, args) => ((TwoWayScrollViewerOffsetBindingBehavior)sender).OnVerticalOffsetChanged(args)));

        public double VerticalOffset
        {
            get => (double)GetValue(VerticalOffsetProperty);
            set => SetValue(VerticalOffsetProperty, value);
        }

        /// <summary>
        /// Also runs for changes made by OnScrollChanged, which then asks the viewer to scroll to
        /// the offset it already has.
        /// </summary>
        private void OnVerticalOffsetChanged(DependencyPropertyChangedEventArgs args)
        {
            AssociatedObject?.ScrollToVerticalOffset((double)args.NewValue);
        }
        #endregion

        #region HorizontalOffset property

        public static readonly DependencyProperty HorizontalOffsetProperty = DependencyProperty.Register(nameof(HorizontalOffset), typeof(double), typeof(TwoWayScrollViewerOffsetBindingBehavior), new PropertyMetadata(0d, (sender, args) => ((TwoWayScrollViewerOffsetBindingBehavior)sender).OnHorizontalOffsetChanged(args)));

        public double HorizontalOffset
        {
            get => (double)GetValue(HorizontalOffsetProperty);
            set => SetValue(HorizontalOffsetProperty, value);
        }

        private void OnHorizontalOffsetChanged(DependencyPropertyChangedEventArgs args)
        {
            AssociatedObject?.ScrollToHorizontalOffset((double)args.NewValue);
        }
        #endregion

        protected override void OnAssociatedObjectLoaded()
        {
            base.OnAssociatedObjectLoaded();

            var associatedObject = AssociatedObject;

            // Seeding before subscribing brings the properties up to the viewer's position at
            // load; values differing from the current ones fire the change callbacks, which scroll
            // to where the viewer already is.
            SetCurrentValue(HorizontalOffsetProperty, associatedObject.HorizontalOffset);
            SetCurrentValue(VerticalOffsetProperty, associatedObject.VerticalOffset);

            AssociatedObject.ScrollChanged += OnScrollChanged;
        }

        protected override void OnAssociatedObjectUnloaded()
        {
            // After unload the properties stop following the viewer until it loads again, when
            // they are reseeded.
            AssociatedObject.ScrollChanged -= OnScrollChanged;

            base.OnAssociatedObjectUnloaded();
        }

        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var horizontalOffset = e.HorizontalOffset;
            var verticalOffset = e.VerticalOffset;

            SetCurrentValue(HorizontalOffsetProperty, horizontalOffset);
            SetCurrentValue(VerticalOffsetProperty, verticalOffset);
        }
    }
}
