/*
 * Date-and-time form of Range, adding constructors and a cloning override that keep the result
 * typed as DateTimeRange.
 */
using System;

namespace Brireren.Data
{
    /// <summary>
    /// Defines a range of date times
    /// </summary>
    public sealed class DateTimeRange : Range<DateTime>
    {
        /// <summary>
        /// Clone the object instance
        /// </summary>
        /// <returns>Cloned instance</returns>
        public override Range<DateTime> Clone()
        {
            // The private copy constructor passes the source to the base copy constructor, so the
            // clone is a DateTimeRange rather than a plain Range.
            return new DateTimeRange(this);
        }

        /// <summary>
        /// Instantiate an instance of DateTimeRange
        /// </summary>
        /// <param name="start">start date time</param>
        /// <param name="end">end date time</param>
        public DateTimeRange(DateTime start, DateTime end)
        {
            // Both values are stored as given, without comparing start and end.
            Start = start;
            End = end;
        }

        /// <summary>
        /// Instantiate an instance of DateTimeRange
        /// </summary>
        public DateTimeRange()
        {
        }

        /// <summary>
        /// Clone the DateTimeRange to the new instance
        /// </summary>
        /// <param name="other"></param>
        private DateTimeRange(DateTimeRange other)
            : base(other)
        {
        }
    }
}
