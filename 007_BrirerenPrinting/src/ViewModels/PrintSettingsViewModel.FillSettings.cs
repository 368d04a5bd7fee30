/*
 * The filling half of PrintSettingsViewModel: rebuilds every option list from the chosen printer,
 * lets the printer's adapter set its defaults, and then keeps each current choice the printer
 * also offers, else takes the printer's default, else its first option. Page ranges can be typed
 * only while the custom page range mode is chosen. Choices written back to Settings raise
 * Settings changes again, so a fill that is already running ignores them.
 */
namespace Brireren.Printing.ViewModels
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Controls;
    using Catel.Logging;

    public partial class PrintSettingsViewModel
    {
        private bool _isFillingSettings;

        private async Task FillSettingsAsync(Printer printer)
        {
            if (_isFillingSettings)
            {
                return;
            }

            _isFillingSettings = true;

            try
            {
                Log.Debug($"Filling settings for printer '{printer}'");

                UpdateOrientations();
                UpdatePageSizes();
                UpdateMargins();
                UpdateResolutions();
                UpdateColors();
                UpdateQualities();
                UpdateImageQualities();
                UpdatePageRangeSelections();

                await printer.Adapter.UpdateDefaultSettingsAsync(printer);

                Settings.Orientation = Choose(AvailableOrientations, Settings.Orientation, printer.DefaultOrientation);
                Settings.PageSize = Choose(AvailablePageSizes, Settings.PageSize, printer.DefaultPageSize);
                Settings.Margin = Choose(AvailableMargins, Settings.Margin, printer.DefaultMargin);
                Settings.Resolution = Choose(AvailableResolutions, Settings.Resolution, printer.DefaultResolution);
                Settings.Color = Choose(AvailableColors, Settings.Color, printer.DefaultOutputColor);
                Settings.Quality = Choose(AvailableQualities, Settings.Quality, printer.DefaultQuality);
                Settings.ImageQuality = Choose(AvailableImageQualities, Settings.ImageQuality, printer.DefaultImageQuality);
                Settings.PageRangeSelection = Choose(AvailablePageRangeSelections, Settings.PageRangeSelection, printer.DefaultPageRangeSelection);

                IsPageRangeAvailable = Settings.PageRangeSelection?.PageRangeSelection == System.Windows.Controls.PageRangeSelection.UserPages;
            }
            finally
            {
                _isFillingSettings = false;
            }
        }

        private static T Choose<T>(List<T> items, T current, T defaultItem)
            where T : class
        {
            return items.FirstOrDefault(x => Equals(x, current)) ?? items.FirstOrDefault(x => Equals(x, defaultItem)) ?? items.FirstOrDefault();
        }
    }
}
