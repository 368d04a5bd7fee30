/*
 * A view model for one PrintResource. The constructor copies the margins, the effective page size
 * and the available content size from the resource's settings, then sets the zoom, whose change
 * callback derives the on-screen viewbox size. Include and both alignments are mapped to
 * same-named properties on the resource, so edits in the view are written to the model. The
 * preview image is built lazily by GenerateImageAsync: it renders a bitmap from the resource and
 * converts it to a JPEG image source. CloseAsync later disposes that bitmap and clears the image.
 */
namespace Brireren.Printing.ViewModels
{
    using System.Threading.Tasks;
    using System.Windows;
    using Catel;
    using Catel.IoC;
    using Catel.Logging;
    using Catel.MVVM;
    using System.Windows.Media;
    using Catel.Threading;
    using System.Drawing.Imaging;

    using Catel.Collections;
    using Catel.Data;
    using Catel.MVVM.Views;
    using Catel.Services;
    using MethodTimer;

    public class PrintResourceViewModel : ViewModelBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(PrintResourceViewModel));

        /// <summary>
        /// The page size must be set before ZoomLevel, because the zoom callback reads PageWidth
        /// and PageHeight. ZoomLevel is registered with a default of 0, so assigning 1.0 is a real
        /// change and fills the viewbox sizes at construction.
        /// </summary>
        public PrintResourceViewModel(PrintResource resource)
        {
            Argument.IsNotNull(() => resource);

            Resource = resource;

            Tag = resource.Tag;

            // The resource's margin is copied side by side into a WPF Thickness, in the order
            // Left, Top, Right, Bottom.
            var margin = resource.Settings.Margin;
            PageMargin = new Thickness(margin.Left, margin.Top, margin.Right, margin.Bottom);

            var pageSize = resource.Settings.GetEffectivePageSizeInCentimeters();
            PageWidth = pageSize.Width;
            PageHeight = pageSize.Height;

            // The content size is read from the settings separately from the page size. Both are
            // read only here, so nothing in this class refreshes them if the settings change
            // later.
            var contentSize = resource.Settings.CalculateAvailableSizeInCentimeters();
            ContentWidth = contentSize.Width;
            ContentHeight = contentSize.Height;

            ZoomLevel = 1.0d;
        }

        /// <summary>
        /// With SupportIEditableObject off, Catel does not wrap the resource in BeginEdit or
        /// CancelEdit. Values written through the mapped properties therefore go straight to the
        /// resource.
        /// </summary>
        [Model(SupportIEditableObject = false)]
        public PrintResource Resource
        {
            get { return GetValue<PrintResource>(ResourceProperty); }
            private set { SetValue(ResourceProperty, value); }
        }

        public static readonly PropertyData ResourceProperty = RegisterProperty(nameof(Resource), typeof(PrintResource));

        public object Tag
        {
            get { return GetValue<object>(TagProperty); }
            private set { SetValue(TagProperty, value); }
        }

        public static readonly PropertyData TagProperty = RegisterProperty(nameof(Tag), typeof(object));

        /// <summary>
        /// Set only by UpdateZoomLevel: the page width is converted from centimeters to DIPs, then
        /// multiplied by the zoom level. A zoom of 2 gives twice the width of a zoom of 1.
        /// </summary>
        public double PageWidthForViewbox
        {
            get { return GetValue<double>(PageWidthForViewboxProperty); }
            private set { SetValue(PageWidthForViewboxProperty, value); }
        }

        public static readonly PropertyData PageWidthForViewboxProperty = RegisterProperty(nameof(PageWidthForViewbox), typeof(double));

        public double PageHeightForViewbox
        {
            get { return GetValue<double>(PageHeightForViewboxProperty); }
            private set { SetValue(PageHeightForViewboxProperty, value); }
        }

        public static readonly PropertyData PageHeightForViewboxProperty = RegisterProperty(nameof(PageHeightForViewbox), typeof(double));

        public double PageWidth
        {
            get { return GetValue<double>(PageWidthProperty); }
            private set { SetValue(PageWidthProperty, value); }
        }

        public static readonly PropertyData PageWidthProperty = RegisterProperty(nameof(PageWidth), typeof(double));

        public double PageHeight
        {
            get { return GetValue<double>(PageHeightProperty); }
            private set { SetValue(PageHeightProperty, value); }
        }

        public static readonly PropertyData PageHeightProperty = RegisterProperty(nameof(PageHeight), typeof(double));

        public double ContentWidth
        {
            get { return GetValue<double>(ContentWidthProperty); }
            private set { SetValue(ContentWidthProperty, value); }
        }

        public static readonly PropertyData ContentWidthProperty = RegisterProperty(nameof(ContentWidth), typeof(double));

        public double ContentHeight
        {
            get { return GetValue<double>(ContentHeightProperty); }
            private set { SetValue(ContentHeightProperty, value); }
        }

        public static readonly PropertyData ContentHeightProperty = RegisterProperty(nameof(ContentHeight), typeof(double));

        public Thickness PageMargin
        {
            get { return GetValue<Thickness>(PageMarginProperty); }
            private set { SetValue(PageMarginProperty, value); }
        }

        public static readonly PropertyData PageMarginProperty = RegisterProperty(nameof(PageMargin), typeof(Thickness));

        public ImageSource Image
        {
            get { return GetValue<ImageSource>(ImageProperty); }
            private set { SetValue(ImageProperty, value); }
        }

        public static readonly PropertyData ImageProperty = RegisterProperty(nameof(Image), typeof(ImageSource));

        public double ZoomLevel
        {
            get { return GetValue<double>(ZoomLevelProperty); }
            set { SetValue(ZoomLevelProperty, value); }
        }

        /// <summary>
        /// The change callback is what keeps the two viewbox sizes in step with the zoom.
        /// </summary>
        public static readonly PropertyData ZoomLevelProperty = RegisterProperty(nameof(ZoomLevel), typeof(double), default(double), (s, e) => ((PrintResourceViewModel)s).OnZoomLevelChanged());

        public bool IsBusy
        {
            get { return GetValue<bool>(IsBusyProperty); }
            private set { SetValue(IsBusyProperty, value); }
        }

        public static readonly PropertyData IsBusyProperty = RegisterProperty(nameof(IsBusy), typeof(bool));

        /// <summary>
        /// Catel maps this property onto Resource.Include, so setting it here changes whether the
        /// resource takes part.
        /// </summary>
        [ViewModelToModel(nameof(Resource), nameof(Include))]
        public bool Include
        {
            get { return GetValue<bool>(IncludeProperty); }
            set { SetValue(IncludeProperty, value); }
        }

        public static readonly PropertyData IncludeProperty = RegisterProperty(nameof(Include), typeof(bool));

        [ViewModelToModel(nameof(Resource), nameof(VerticalAlignment))]
        public VerticalAlignment VerticalAlignment
        {
            get { return GetValue<VerticalAlignment>(VerticalAlignmentProperty); }
            set { SetValue(VerticalAlignmentProperty, value); }
        }

        public static readonly PropertyData VerticalAlignmentProperty = RegisterProperty(nameof(VerticalAlignment), typeof(VerticalAlignment));
        [ViewModelToModel(nameof(Resource), nameof(HorizontalAlignment))]
        public HorizontalAlignment HorizontalAlignment
        {
            get { return GetValue<HorizontalAlignment>(HorizontalAlignmentProperty); }
            set { SetValue(HorizontalAlignmentProperty, value); }
        }

        public static readonly PropertyData HorizontalAlignmentProperty = RegisterProperty(nameof(HorizontalAlignment), typeof(HorizontalAlignment));

        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();
        }

        /// <summary>
        /// The bitmap is disposed and the field nulled before the image is cleared. This releases
        /// the drawing resources that GenerateImageAsync took.
        /// </summary>
        protected override async Task CloseAsync()
        {
            _bitmap?.Dispose();
            _bitmap = null;

            Image = null;

            await base.CloseAsync();
        }

        [Time]
        public async Task GenerateImageAsync()
        {
            // _retrievingImage is set before the first await, so a second call made during the
            // delay sees it and returns. Nothing resets the flag, so each instance renders at most
            // once.
            if (_retrievingImage || Image != null)
            {
                return;
            }


            _retrievingImage = true;

            IsBusy = true;

            // This await returns control to the caller for 25 ms, so the busy state can reach the
            // view before rendering begins.
            await Task.Delay(25);

            Log.Debug("[{0}] Generating print resource image", Tag);
            _bitmap = await Resource.GenerateImageAsync();
            // If the resource returns no bitmap, Image stays null. IsBusy is still cleared, and
            // the guard flag stays set, so there is no retry.
            if (_bitmap != null)
            {
                // The bitmap is encoded as JPEG, using the image quality from the resource's
                // settings.
                Image = _bitmap.ToImageSource(ImageFormat.Jpeg, Resource.Settings.ImageQuality.Quality);
            }
            Log.Debug("[{0}] Generated print resource image", Tag);

            IsBusy = false;
        }

        #region Fields
        /// <summary>
        /// Holds the rendered bitmap. It is owned by this view model and disposed in CloseAsync.
        /// </summary>
        private System.Drawing.Bitmap _bitmap;
        private bool _retrievingImage;

        private void OnZoomLevelChanged()
        {
            UpdateZoomLevel();
        }

        /// <summary>
        /// Runs only from the zoom callback. For example, a page converted to 800 DIPs wide at zoom
        /// 0.5 gets a viewbox width of 400.
        /// </summary>
        private void UpdateZoomLevel()
        {
            PageWidthForViewbox = PageWidth.ConvertCentimetersToDip() * ZoomLevel;
            PageHeightForViewbox = PageHeight.ConvertCentimetersToDip() * ZoomLevel;
        }
        #endregion
    }
}
