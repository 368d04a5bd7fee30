/*
 * Checks whether the settings hold everything a page needs, and gives the page size with the
 * orientation applied and the room left inside the margins, both in centimetres. Without an
 * orientation the page is portrait; without a margin it has none.
 */
using System;

namespace Brireren.Printing
{
    public static class PrintSettingsExtensions
    {
        public static bool AreValid(this PrintSettings settings)
        {
            return settings is not null && settings.Printer is not null && settings.PageSize is not null &&
                   settings.Orientation is not null && settings.Margin is not null && settings.ImageQuality is not null;
        }

        public static (double Width, double Height) GetEffectivePageSizeInCentimeters(this PrintSettings settings)
        {
            var pageSize = settings.PageSize;
            if (pageSize is null)
            {
                return (0d, 0d);
            }

            if (settings.Orientation?.Orientation == Orientation.Landscape)
            {
                return (pageSize.Height, pageSize.Width);
            }

            return (pageSize.Width, pageSize.Height);
        }

        public static (double Width, double Height) CalculateAvailableSizeInCentimeters(this PrintSettings settings)
        {
            var pageSize = settings.GetEffectivePageSizeInCentimeters();
            var margin = settings.Margin;
            if (margin is null)
            {
                return pageSize;
            }

            return (Math.Max(0d, pageSize.Width - margin.Width), Math.Max(0d, pageSize.Height - margin.Height));
        }
    }
}
