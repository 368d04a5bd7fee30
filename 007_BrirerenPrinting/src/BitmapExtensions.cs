/*
 * Turns a GDI+ bitmap into a frozen WPF image source by encoding it in the given format; the
 * quality (0 to 100) applies to JPEG.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Brireren.Printing
{
    public static class BitmapExtensions
    {
        public static ImageSource ToImageSource(this Bitmap bitmap, ImageFormat imageFormat, int quality)
        {
            using (var stream = new MemoryStream())
            {
                // Looks up the installed GDI+ encoder whose format id matches the requested
                // format; none found gives null.
                var encoder = ImageCodecInfo.GetImageEncoders().FirstOrDefault(x => x.FormatID == imageFormat.Guid);
                // Only JPEG with a found encoder goes through the quality parameter, so quality is
                // ignored for every other format and when no encoder matched.
                if (encoder is not null && imageFormat.Guid == ImageFormat.Jpeg.Guid)
                {
                    using (var parameters = new EncoderParameters(1))
                    {
                        parameters.Param[0] = new EncoderParameter(Encoder.Quality, quality);
                        bitmap.Save(stream, encoder, parameters);
                    }
                }
                else
                {
                    bitmap.Save(stream, imageFormat);
                }

                // Rewinds the stream, since saving left the position at its end and BitmapImage
                // would otherwise read nothing.
                stream.Position = 0;

                var image = new BitmapImage();
                image.BeginInit();
                // OnLoad decodes all bytes during EndInit, so the image stays valid after the
                // using block disposes the stream.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
                // Freezing makes the image read-only and usable from threads other than the one
                // that created it.
                image.Freeze();

                return image;
            }
        }
    }
}
