/*
 * Markup extension that looks up a Canvas application resource by PathName, wraps it in a
 * uniformly stretching Viewbox, and can paint the canvas's Path children with Foreground.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Markup;
using System.Windows.Shapes;
using Catel.Windows.Markup;

namespace ProductSuiteManager.Markup
{
    public class CanvasViewbox : UpdatableMarkupExtension
    {
        public CanvasViewbox()
        {
            Foreground = Brushes.Transparent;
        }

        public CanvasViewbox(string pathName)
            : this()
        {
            PathName = pathName;
        }

        public SolidColorBrush Foreground { get; set; }

        /// <summary>
        /// Name of the canvas resource.
        /// </summary>
        [ConstructorArgument("pathName")]
        public string PathName { get; set; }

        protected override object ProvideDynamicValue(IServiceProvider serviceProvider)
        {
            return GetImageSource();
        }

        private Viewbox GetImageSource()
        {
            var viewbox = new Viewbox();
            viewbox.Stretch = Stretch.Uniform;

            // FindResource throws when no resource has that key; a resource that is not a Canvas
            // yields a Viewbox with no child.
            var canvas = Application.Current.FindResource(PathName) as Canvas;
            // The default Transparent brush means the resource keeps its own fills. The check
            // compares references, so only the Brushes.Transparent instance skips recoloring, and
            // only direct Path children are repainted.
            if (canvas is not null && Foreground != Brushes.Transparent)
            {
                foreach (var child in canvas.Children)
                {
                    if (child is Path path)
                    {
                        path.SetCurrentValue(Shape.FillProperty, Foreground);
                    }
                }
            }

            viewbox.Child = canvas;

            return viewbox;
        }
    }
}
