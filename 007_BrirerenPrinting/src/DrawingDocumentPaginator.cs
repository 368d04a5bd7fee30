/*
 * Hands the resources of a print context to WPF printing as pages, one resource per page. Each page
 * renders its resource's bitmap inside the margins of the context's settings, scaled to fit and
 * placed by the resource's alignment, and reports the page to the print progress. Once the
 * progress is canceled, the remaining pages come back missing. Disposing releases the rendered
 * bitmaps.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Catel;

namespace Brireren.Printing
{
    /// <summary>
    /// One page per print resource, rendered lazily in GetPage; the GDI+ bitmaps produced along the
    /// way are kept until Dispose.
    /// </summary>
    public class DrawingDocumentPaginator : DocumentPaginator, IDisposable
    {
        private readonly PrintContext _printContext;
        private readonly PrintProgress _printProgress;
        /// <summary>
        /// Holds every bitmap generated so far, so the caller must dispose the paginator after
        /// printing to release them.
        /// </summary>
        private readonly List<System.Drawing.Bitmap> _bitmaps = new List<System.Drawing.Bitmap>();
        private Size _pageSize;

        public DrawingDocumentPaginator(PrintContext printContext, PrintProgress printProgress)
        {
            Argument.IsNotNull(() => printContext);
            Argument.IsNotNull(() => printProgress);

            _printContext = printContext;
            _printProgress = printProgress;

            var pageSize = printContext.Settings.GetEffectivePageSizeInCentimeters();
            // Landscape orientation has already swapped width and height; a portrait 21 by 29.7 cm
            // page becomes about 793.7 by 1122.5 dip.
            _pageSize = new Size(pageSize.Width.ConvertCentimetersToDip(), pageSize.Height.ConvertCentimetersToDip());
        }

        public override bool IsPageCountValid => true;

        public override int PageCount => _printContext.Resources.Count;

        public override Size PageSize
        {
            get { return _pageSize; }
            // A size set here applies to pages requested afterwards, through both the content box
            // and the returned page.
            set { _pageSize = value; }
        }

        public override IDocumentPaginatorSource Source => null;

        public override DocumentPage GetPage(int pageNumber)
        {
            // Set before the checks, so progress reports the requested page even when the page
            // comes back missing.
            _printProgress.CurrentPage = pageNumber;

            if (_printProgress.IsCanceled || pageNumber < 0 || pageNumber >= PageCount)
            {
                return DocumentPage.Missing;
            }

            var resource = _printContext.Resources[pageNumber];
            var settings = _printContext.Settings;
            var margin = settings.Margin;
            // Without a margin the content box is the whole page; otherwise it starts at the left
            // and top margins and shrinks by the margin's width and height, clamped at zero so a
            // margin larger than the page gives an empty box rather than a negative size.
            var contentBox = margin is null
                ? new Rect(_pageSize)
                : new Rect(margin.Left.ConvertCentimetersToDip(), margin.Top.ConvertCentimetersToDip(),
                    Math.Max(0d, _pageSize.Width - margin.Width.ConvertCentimetersToDip()),
                    Math.Max(0d, _pageSize.Height - margin.Height.ConvertCentimetersToDip()));

            var visual = new DrawingVisual();
            using (var drawingContext = visual.RenderOpen())
            {
                // A null bitmap still yields a page, just a blank one.
                var bitmap = resource.GenerateImage();
                if (bitmap is not null)
                {
                    _bitmaps.Add(bitmap);

                    // Pages are always encoded as JPEG; without an image quality setting the
                    // quality is 75.
                    var image = bitmap.ToImageSource(ImageFormat.Jpeg, settings.ImageQuality?.Quality ?? 75);
                    drawingContext.DrawImage(image, Place(resource, image.Width, image.Height, contentBox));
                }
            }

            // After rendering, progress points past this page, so it counts the pages finished.
            _printProgress.CurrentPage = pageNumber + 1;

            // The bleed box is the full page and the content box is the area inside the margins.
            return new DocumentPage(visual, _pageSize, new Rect(_pageSize), contentBox);
        }

        public void Dispose()
        {
            foreach (var bitmap in _bitmaps)
            {
                bitmap.Dispose();
            }

            _bitmaps.Clear();
        }

        private static Rect Place(PrintResource resource, double width, double height, Rect contentBox)
        {
            // Scales by the smaller ratio so the image fits both ways, enlarging as well as
            // shrinking; a 400 by 200 image in a 700 by 1000 box gets min(1.75, 5) = 1.75 and
            // becomes 700 by 350, while a zero-sized image gets scale 0.
            var scale = width > 0 && height > 0 ? Math.Min(contentBox.Width / width, contentBox.Height / height) : 0d;
            width *= scale;
            height *= scale;

            var x = contentBox.Left;
            // Stretch is placed like Center, without stretching; Left, or any other value, keeps
            // the left edge.
            if (resource.HorizontalAlignment == HorizontalAlignment.Center || resource.HorizontalAlignment == HorizontalAlignment.Stretch)
            {
                x += (contentBox.Width - width) / 2;
            }
            else if (resource.HorizontalAlignment == HorizontalAlignment.Right)
            {
                x += contentBox.Width - width;
            }

            var y = contentBox.Top;
            // With the 700 by 350 example and centring, y moves down by (1000 - 350) / 2 = 325.
            if (resource.VerticalAlignment == VerticalAlignment.Center || resource.VerticalAlignment == VerticalAlignment.Stretch)
            {
                y += (contentBox.Height - height) / 2;
            }
            else if (resource.VerticalAlignment == VerticalAlignment.Bottom)
            {
                y += contentBox.Height - height;
            }

            return new Rect(x, y, width, height);
        }
    }
}
