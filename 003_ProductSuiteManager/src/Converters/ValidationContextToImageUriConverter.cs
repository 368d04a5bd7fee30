/*
 * Picks a status image for a validation context. It shows an unknown image when there is no
 * context, a warning image when the context has any warning or error, and a valid image otherwise.
 */
namespace ProductSuiteManager.Converters
{
    using System;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Catel.Data;
    using Catel.MVVM.Converters;

    internal class ValidationContextToImageUriConverter : ValueConverterBase<IValidationContext>
    {
        /// <summary>
        /// The three bitmaps are created once per converter instance, and every conversion returns
        /// these same objects.
        /// </summary>
        private readonly ImageSource _unknown = new BitmapImage(new Uri("/Resources/Images/Unknown.png", UriKind.RelativeOrAbsolute));
        private readonly ImageSource _warning = new BitmapImage(new Uri("/Resources/Images/Warning.png", UriKind.RelativeOrAbsolute));
        private readonly ImageSource _valid = new BitmapImage(new Uri("/Resources/Images/Valid.png", UriKind.RelativeOrAbsolute));

        protected override object Convert(IValidationContext value, Type targetType, object parameter)
        {
            if (value is null)
            {
                return _unknown;
            }

            if (value.HasWarnings || value.HasErrors)
            {
                return _warning;
            }

            return _valid;
        }
    }
}
