/*
 * Holds one value of a record detail item, together with its delta and a flag for whether it
 * differs. It keeps a reference to the parent RecordDetailItem that it was created for.
 */
namespace Brireren
{
    using Catel;
    using System.Globalization;

    /// <summary>
    /// Simple helper class to expose N differences in values
    /// </summary>
    public class RecordDetailItemValue
    {
        public RecordDetailItemValue(RecordDetailItem parent)
        {
            // The parent is set only here, and null is not rejected.
            Parent = parent;
        }

        public RecordDetailItem Parent { get; private set; }

        /// <summary>
        /// Gets the original value
        /// </summary>
        /// <value>The value.</value>
        public object Value { get; set; }

        /// <summary>
        /// Gets or sets the delta to the original value
        /// </summary>
        /// <value>The delta.</value>
        public object Delta { get; set; }

        /// <summary>
        /// Gets or sets whether this item has a difference to any other item
        /// </summary>
        public bool IsDifferent { get; set; }

        public override string ToString()
        {
            // Formats only Value, using the current UI culture. Delta and IsDifferent do not
            // appear in the text.
            return ObjectToStringHelper.ToString(Value, CultureInfo.CurrentCulture);
        }
    }
}
