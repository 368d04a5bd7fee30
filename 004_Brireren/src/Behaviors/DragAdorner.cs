/*
 * A copy of a dragged element, painted with the given brush in the adorner layer of the element
 * it adorns and moved by OffsetLeft and OffsetTop.
 */
namespace Brireren.Behaviors
{
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Windows.Shapes;

    /// <summary>
    /// The adorner has a single visual child, a Rectangle of the given size filled with the brush.
    /// Neither the adorner nor the rectangle is hit-test visible, so hit testing passes through to
    /// the elements beneath it. Setting either offset asks the adorner layer to update, which makes
    /// WPF query GetDesiredTransform again; that method appends a translation by the offsets to the
    /// layer's own transform. For example, OffsetLeft 10 and OffsetTop 5 draw the copy 10 units
    /// right of and 5 units below the adorned element's top-left corner.
    /// </summary>
    public class DragAdorner : Adorner
    {
        private readonly Rectangle _child;
        private double _offsetLeft;
        private double _offsetTop;

        public DragAdorner(UIElement adornedElement, Size size, Brush brush)
            : base(adornedElement)
        {
            _child = new Rectangle { Fill = brush, Width = size.Width, Height = size.Height, IsHitTestVisible = false };
            IsHitTestVisible = false;
            // Registering the rectangle as a visual child, together with VisualChildrenCount and
            // GetVisualChild reporting it, is what lets it be measured and rendered.
            AddVisualChild(_child);
        }

        public double OffsetLeft
        {
            get { return _offsetLeft; }
            set
            {
                _offsetLeft = value;
                UpdateLocation();
            }
        }

        public double OffsetTop
        {
            get { return _offsetTop; }
            set
            {
                _offsetTop = value;
                UpdateLocation();
            }
        }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => _child;

        protected override Size MeasureOverride(Size constraint)
        {
            _child.Measure(constraint);
            return _child.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The rectangle fills the whole arranged size, which MeasureOverride took from the
            // rectangle's own Width and Height.
            _child.Arrange(new Rect(finalSize));
            return finalSize;
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            var result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            result.Children.Add(new TranslateTransform(_offsetLeft, _offsetTop));
            return result;
        }

        /// <summary>
        /// Parent is an AdornerLayer only once the adorner has been added to one; before that the
        /// offsets are only stored and take effect at the next transform query.
        /// </summary>
        private void UpdateLocation()
        {
            (Parent as AdornerLayer)?.Update(AdornedElement);
        }
    }
}
