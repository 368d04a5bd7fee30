// Stand-in for GongSolutions.Wpf.DragDrop's attached drag and drop properties, written for this project; holds only the members the project calls.
// IsDragSource lets the left mouse button drag from an element: past the system drag distance the element's DragHandler
// is asked (CanStartDrag, StartDrag), the drag runs through WPF's DragDrop with the handler's effects, and the handler
// hears how it ended. IsDropTarget lets an element take drops: its DropHandler decides in DragOver (effects, adorner)
// and takes the data in Drop; the drag source's handler then hears Dropped. Without a handler nothing is dragged or dropped.
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace GongSolutions.Wpf.DragDrop
{
    public static class DragDrop
    {
        internal const string DataFormat = "GongSolutions.Wpf.DragDrop";

        public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.RegisterAttached("IsDragSource", typeof(bool),
            typeof(DragDrop), new PropertyMetadata(false, OnIsDragSourceChanged));

        public static readonly DependencyProperty IsDropTargetProperty = DependencyProperty.RegisterAttached("IsDropTarget", typeof(bool),
            typeof(DragDrop), new PropertyMetadata(false, OnIsDropTargetChanged));

        public static readonly DependencyProperty DragHandlerProperty = DependencyProperty.RegisterAttached("DragHandler", typeof(IDragSource),
            typeof(DragDrop), new PropertyMetadata(null));

        public static readonly DependencyProperty DropHandlerProperty = DependencyProperty.RegisterAttached("DropHandler", typeof(IDropTarget),
            typeof(DragDrop), new PropertyMetadata(null));

        private static DragInfo _pendingDragInfo;
        private static bool _isDragging;
        private static Adorner _dropTargetAdorner;

        public static bool GetIsDragSource(UIElement target) => (bool)target.GetValue(IsDragSourceProperty);

        public static void SetIsDragSource(UIElement target, bool value) => target.SetValue(IsDragSourceProperty, value);

        public static bool GetIsDropTarget(UIElement target) => (bool)target.GetValue(IsDropTargetProperty);

        public static void SetIsDropTarget(UIElement target, bool value) => target.SetValue(IsDropTargetProperty, value);

        public static IDragSource GetDragHandler(UIElement target) => (IDragSource)target.GetValue(DragHandlerProperty);

        public static void SetDragHandler(UIElement target, IDragSource value) => target.SetValue(DragHandlerProperty, value);

        public static IDropTarget GetDropHandler(UIElement target) => (IDropTarget)target.GetValue(DropHandlerProperty);

        public static void SetDropHandler(UIElement target, IDropTarget value) => target.SetValue(DropHandlerProperty, value);

        private static void OnIsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not UIElement element)
            {
                return;
            }

            element.PreviewMouseLeftButtonDown -= OnDragSourceMouseLeftButtonDown;
            element.PreviewMouseMove -= OnDragSourceMouseMove;
            element.PreviewMouseLeftButtonUp -= OnDragSourceMouseLeftButtonUp;

            if ((bool)e.NewValue)
            {
                element.PreviewMouseLeftButtonDown += OnDragSourceMouseLeftButtonDown;
                element.PreviewMouseMove += OnDragSourceMouseMove;
                element.PreviewMouseLeftButtonUp += OnDragSourceMouseLeftButtonUp;
            }
        }

        private static void OnIsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not UIElement element)
            {
                return;
            }

            element.PreviewDragOver -= OnDropTargetDragOver;
            element.PreviewDragLeave -= OnDropTargetDragLeave;
            element.PreviewDrop -= OnDropTargetDrop;

            element.AllowDrop = (bool)e.NewValue;
            if ((bool)e.NewValue)
            {
                element.PreviewDragOver += OnDropTargetDragOver;
                element.PreviewDragLeave += OnDropTargetDragLeave;
                element.PreviewDrop += OnDropTargetDrop;
            }
        }

        private static void OnDragSourceMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var source = (UIElement)sender;
            var data = (e.OriginalSource as FrameworkElement)?.DataContext;

            _pendingDragInfo = new DragInfo(source, e.GetPosition(source), data);
        }

        private static void OnDragSourceMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _pendingDragInfo = null;
        }

        private static void OnDragSourceMouseMove(object sender, MouseEventArgs e)
        {
            var dragInfo = _pendingDragInfo;
            if (dragInfo is null || _isDragging || e.LeftButton != MouseButtonState.Pressed || !ReferenceEquals(dragInfo.VisualSource, sender))
            {
                return;
            }

            var position = e.GetPosition(dragInfo.VisualSource);
            if (Math.Abs(position.X - dragInfo.DragStartPosition.X) < SystemParameters.MinimumHorizontalDragDistance &&
                Math.Abs(position.Y - dragInfo.DragStartPosition.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }

            _pendingDragInfo = null;

            var dragHandler = GetDragHandler(dragInfo.VisualSource);
            // An element with no DragHandler never starts a drag here, unlike the library, which
            // falls back to its default drag handler when none is set.
            if (dragHandler is null || !dragHandler.CanStartDrag(dragInfo))
            {
                return;
            }

            dragHandler.StartDrag(dragInfo);
            if (dragInfo.Effects == DragDropEffects.None || dragInfo.Data is null)
            {
                return;
            }

            _isDragging = true;
            try
            {
                var dataObject = new DataObject(DataFormat, dragInfo);
                var result = System.Windows.DragDrop.DoDragDrop(dragInfo.VisualSource, dataObject, dragInfo.Effects);
                if (result == DragDropEffects.None)
                {
                    dragHandler.DragCancelled();
                }

                dragHandler.DragDropOperationFinished(result, dragInfo);
            }
            catch (Exception ex) when (dragHandler.TryCatchOccurredException(ex))
            {
            }
            finally
            {
                _isDragging = false;
            }
        }

        private static void OnDropTargetDragOver(object sender, DragEventArgs e)
        {
            var target = (UIElement)sender;
            var dropInfo = new DropInfo(target, e.Data);

            GetDropHandler(target)?.DragOver(dropInfo);

            UpdateDropTargetAdorner(target, dropInfo.Effects == DragDropEffects.None ? null : dropInfo.DropTargetAdorner);

            e.Effects = dropInfo.Effects;
            e.Handled = true;
        }

        private static void OnDropTargetDragLeave(object sender, DragEventArgs e)
        {
            UpdateDropTargetAdorner(null, null);
        }

        private static void OnDropTargetDrop(object sender, DragEventArgs e)
        {
            var target = (UIElement)sender;
            var dropInfo = new DropInfo(target, e.Data);

            UpdateDropTargetAdorner(null, null);

            var dropHandler = GetDropHandler(target);
            // With no DropHandler the stub refuses the drop, unlike the library, which falls back
            // to its default drop handler when none is set.
            if (dropHandler is null)
            {
                e.Effects = DragDropEffects.None;
                return;
            }

            dropHandler.DragOver(dropInfo);
            if (dropInfo.Effects != DragDropEffects.None)
            {
                dropHandler.Drop(dropInfo);

                var dragSource = dropInfo.DragInfo?.VisualSource;
                if (dragSource is not null)
                {
                    GetDragHandler(dragSource)?.Dropped(dropInfo);
                }
            }

            e.Effects = dropInfo.Effects;
            e.Handled = true;
        }

        private static void UpdateDropTargetAdorner(UIElement target, Type adornerType)
        {
            if (_dropTargetAdorner is not null && (adornerType is null || _dropTargetAdorner.GetType() != adornerType || !ReferenceEquals(_dropTargetAdorner.AdornedElement, target)))
            {
                AdornerLayer.GetAdornerLayer(_dropTargetAdorner.AdornedElement)?.Remove(_dropTargetAdorner);
                _dropTargetAdorner = null;
            }

            if (_dropTargetAdorner is null && target is not null && adornerType is not null)
            {
                var adornerLayer = AdornerLayer.GetAdornerLayer(target);
                if (adornerLayer is not null)
                {
                    _dropTargetAdorner = (Adorner)Activator.CreateInstance(adornerType, target);
                    adornerLayer.Add(_dropTargetAdorner);
                }
            }
        }
    }
}
