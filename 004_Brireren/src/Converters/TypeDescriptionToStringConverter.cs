/*
 * Shows a type description as the type's user-friendly name, or null when the description has no
 * type.
 */
using System;
using Catel.MVVM.Converters;
using Brireren.Services;

namespace Brireren.Converters
{
    public class TypeDescriptionToStringConverter : ValueConverterBase<TypeDescription>
    {
        #region Methods
        protected override object Convert(TypeDescription value, Type targetType, object parameter)
        {
            var type = value.Type;
            if (type is null)
            {
                return null;
            }

            return type.GetUserFriendlyName();
        }
        #endregion
    }
}
