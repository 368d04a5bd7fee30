/*
 * Keeps a Fluent drop-down open while the user clicks on a scroll bar inside it. For a click on a
 * scroll bar, the tunnelling preview handler saves ClosePopupOnMouseDown and sets it to false. The
 * bubbling mouse-down handler then puts the saved value back. The order matters: the preview step
 * runs before the button handles the click, and the restore runs after it.
 */
namespace Brireren.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using Catel.Windows;
    using Catel.Windows.Interactivity;
    using Fluent;

    public class PreventClosingPopupOnScrollingBehavior : BehaviorBase<DropDownButton>
    {
        /// <summary>
        /// Holds the value saved by the preview handler. The restore uses it only for scroll-bar
        /// clicks, and the preview handler always sets it for those first.
        /// </summary>
        private bool _previousValueOfClosePopupOnMouseDown = true;

        protected override void OnAssociatedObjectLoaded()
        {
            // handledEventsToo is true, so the restore still runs when the drop-down or the scroll
            // bar has already marked the mouse-down handled; without it the property could stay
            // false.
            AssociatedObject.AddHandler(FrameworkElement.MouseDownEvent, new RoutedEventHandler(OnMouseDown), true);

            AssociatedObject.PreviewMouseDown += OnPreviewMouseDown;
        }

        protected override void OnAssociatedObjectUnloaded()
        {
            AssociatedObject.RemoveHandler(FrameworkElement.MouseDownEvent, new RoutedEventHandler(OnMouseDown));

            AssociatedObject.PreviewMouseDown -= OnPreviewMouseDown;
        }

        private void OnMouseDown(object sender, RoutedEventArgs e)
        {
            var source = e.OriginalSource as FrameworkElement;

            // The search walks up from the clicked element; a click anywhere outside a scroll bar
            // leaves the property unchanged.
            var sourceScrollBar = source?.FindLogicalOrVisualAncestorByType<ScrollBar>();
            if (sourceScrollBar is null)
            {
                return;
            }

            AssociatedObject.SetCurrentValue(DropDownButton.ClosePopupOnMouseDownProperty, _previousValueOfClosePopupOnMouseDown);
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var source = e.OriginalSource as FrameworkElement;

            var sourceScrollBar = source?.FindLogicalOrVisualAncestorByType<ScrollBar>();
            if (sourceScrollBar is null)
            {
                return;
            }

            _previousValueOfClosePopupOnMouseDown = AssociatedObject.ClosePopupOnMouseDown;

            AssociatedObject.SetCurrentValue(DropDownButton.ClosePopupOnMouseDownProperty, false);
        }
    }
}
