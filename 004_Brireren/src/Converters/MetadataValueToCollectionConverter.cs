/*
 * Gives a metadata value as a collection for list display, or null when it is a non-blank string
 * or not enumerable at all.
 */
using System;
using System.Collections;
using Catel.MVVM.Converters;
using Orc.Metadata;

namespace Brireren.Converters
{
    public class MetadataValueToCollectionConverter : ValueConverterBase<IMetadataValue>
    {
        #region Methods
        protected override object Convert(IMetadataValue value, Type targetType, object parameter)
        {
            // Non-blank strings must be caught here because the as IEnumerable cast below would
            // accept them.
            var valueAsString = value.ObjectValue as string;
            if (!string.IsNullOrWhiteSpace(valueAsString))
            {
                // Looks like a string
                return null;
            }

            // Weird, for some reason string is also enumerable :(
            return value.ObjectValue as IEnumerable;
        }
        #endregion
    }
}
