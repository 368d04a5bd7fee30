/*
 * One printable item of a job, which renders itself to a bitmap on demand through caller-supplied
 * callbacks. There is one synchronous and one asynchronous callback, and each is given this
 * resource and its settings. Alignment defaults to centred on both axes.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows;
using Catel;

namespace Brireren.Printing
{
    public class PrintResource
    {
        private readonly Func<PrintResource, PrintSettings, Bitmap> _generateImageCallback;
        private readonly Func<PrintResource, PrintSettings, Task<Bitmap>> _generateImageAsyncCallback;

        public VerticalAlignment VerticalAlignment { get; set; } = VerticalAlignment.Center;

        public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Center;

        /// <summary>
        /// All three arguments are required, and Argument.IsNotNull throws on null, so the generate
        /// methods never call a null callback.
        /// </summary>
        public PrintResource(PrintSettings printSettings, Func<PrintResource, PrintSettings, Bitmap> generateImageCallback, Func<PrintResource, PrintSettings, Task<Bitmap>> generateImageAsyncCallback)
        {
            Argument.IsNotNull(() => printSettings);
            Argument.IsNotNull(() => generateImageCallback);
            Argument.IsNotNull(() => generateImageAsyncCallback);

            Settings = printSettings;
            _generateImageCallback = generateImageCallback;
            _generateImageAsyncCallback = generateImageAsyncCallback;
        }

        public PrintSettings Settings { get; private set; }

        public string Title { get; set; }

        /// <summary>
        /// Defaults to false until a caller sets it.
        /// </summary>
        public bool Include { get; set; }

        public object Tag { get; set; }

        public Bitmap GenerateImage()
        {
            return _generateImageCallback(this, Settings);
        }

        /// <summary>
        /// Awaits the async callback; if that task faults, the exception surfaces from this await.
        /// </summary>
        public async Task<Bitmap> GenerateImageAsync()
        {
            var image = await _generateImageAsyncCallback(this, Settings);
            return image;
        }
    }
}
