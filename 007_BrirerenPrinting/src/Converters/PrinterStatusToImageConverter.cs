/*
 * Turns a printer status into the path of a matching status image inside this assembly, for WPF
 * bindings to use as an image source. The table is built once in the static constructor. Convert
 * looks the value up and falls back to the Unknown image for any status without an entry.
 */
namespace Brireren.Printing.Converters
{
    using System;
    using System.Collections.Generic;
    using Catel.MVVM.Converters;

    public class PrinterStatusToImageConverter : ValueConverterBase<PrinterStatus>
    {
        #region Fields
        private static readonly Dictionary<PrinterStatus, string> ImageSources;
        #endregion

        #region Constructors
        /// <summary>
        /// Other has no entry, so it is shown with the Unknown image.
        /// </summary>
        static PrinterStatusToImageConverter()
        {
            ImageSources = new Dictionary<PrinterStatus, string>();
            ImageSources[PrinterStatus.Idle] = "/Brireren.Printing;component/Resources/Images/PrinterStatus_Idle.png";
            ImageSources[PrinterStatus.Offline] = "/Brireren.Printing;component/Resources/Images/PrinterStatus_Offline.png";
            ImageSources[PrinterStatus.Printing] = "/Brireren.Printing;component/Resources/Images/PrinterStatus_Printing.png";
            ImageSources[PrinterStatus.StoppedPrinting] = "/Brireren.Printing;component/Resources/Images/PrinterStatus_StoppedPrinting.png";
            ImageSources[PrinterStatus.Unknown] = "/Brireren.Printing;component/Resources/Images/PrinterStatus_Unknown.png";
            ImageSources[PrinterStatus.Warmup] = "/Brireren.Printing;component/Resources/Images/PrinterStatus_Warmup.png";
        }
        #endregion

        #region Methods
        protected override object Convert(PrinterStatus value, Type targetType, object parameter)
        {
            // For example, Idle returns its own path, while Other, or a number outside the enum,
            // takes the Unknown path below.
            if (ImageSources.TryGetValue(value, out var imageSource))
            {
                return imageSource;
            }
            return ImageSources[PrinterStatus.Unknown];
        }
        #endregion
    }
}
