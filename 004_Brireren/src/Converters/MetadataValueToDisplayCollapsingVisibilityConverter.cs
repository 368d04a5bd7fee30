/*
 * Decides whether a metadata value is shown as plain text, the counterpart of the collection
 * converter. Non-blank strings and non-enumerable values, including a null ObjectValue, are shown;
 * other collections are hidden, which the base constructor sets to mean Collapsed.
 */
using System;
using System.Collections;
using Catel.MVVM.Converters;
using Orc.Metadata;

namespace Brireren.Converters
{
    public class MetadataValueToDisplayCollapsingVisibilityConverter : VisibilityConverterBase
    {
        #region Constructors
        public MetadataValueToDisplayCollapsingVisibilityConverter()
            : base(System.Windows.Visibility.Collapsed)
        {
        }
        #endregion

        #region Methods
        protected override bool IsVisible(object value, Type targetType, object parameter)
        {
            // A value that is not an IMetadataValue, null included, is hidden.
            var metadataValue = value as IMetadataValue;
            if (metadataValue is null)
            {
                return false;
            }

            var valueAsString = metadataValue.ObjectValue as string;
            if (!string.IsNullOrWhiteSpace(valueAsString))
            {
                // Looks like a string
                return true;
            }

            if (metadataValue.ObjectValue is IEnumerable)
            {
                // Has other values
                return false;
            }

            return true;
        }
        #endregion
    }
}
