/*
 * Describes one progress update: a message plus optional item counts, from which a percentage is
 * computed.
 */
namespace Brireren
{
    using System;

    public class ProgressReport
    {
        public ProgressReport(string message)
        {
            Message = message;
        }

        public string Message { get; set; }

        /// <summary>
        /// Returns a percentage from 0 to 100, or null when either count is unset. For example, 3
        /// of 4 gives 75.
        /// </summary>
        public double? Progress
        {
            get
            {
                if (CurrentItem == null || TotalItems == null)
                {
                    return null;
                }

                // Make sure between 0 and TotalItems
                if (TotalItems <= 0) return 100;
                // Clamps the current item into 0..TotalItems, so 7 of 4 reports 100 and -2 reports
                // 0.
                var currentItem = Math.Max(0, CurrentItem.Value);
                currentItem = Math.Min(TotalItems.Value, currentItem);

                return (100.0 / TotalItems) * currentItem;
            }
        }

        public int? CurrentItem { get; set; }

        public int? TotalItems { get; set; }
    }
}
