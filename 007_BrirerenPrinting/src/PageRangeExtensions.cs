/*
 * Reads page ranges typed by the user, such as "1-3, 5; 8 - 10", into 1-based ranges. A single
 * number gives a range of one page; parts that are not a number or a pair of numbers, or that hold
 * a number below 1, are skipped. A reversed pair is kept as typed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Brireren.Printing
{
    public static class PageRangeExtensions
    {
        public static IReadOnlyList<PrintPageRange> GetRanges(this string pageRanges)
        {
            var ranges = new List<PrintPageRange>();
            if (string.IsNullOrWhiteSpace(pageRanges))
            {
                return ranges;
            }

            foreach (var part in pageRanges.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                var bounds = part.Split('-', StringSplitOptions.TrimEntries);
                if (bounds.Length > 2 || !TryParsePage(bounds[0], out var from))
                {
                    continue;
                }

                var to = from;
                if (bounds.Length == 2 && !TryParsePage(bounds[1], out to))
                {
                    continue;
                }

                ranges.Add(new PrintPageRange(from, to));
            }

            return ranges;
        }

        private static bool TryParsePage(string text, out int page)
        {
            return int.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out page) && page >= 1;
        }
    }
}
