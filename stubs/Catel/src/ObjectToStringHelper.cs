// Stand-in for Catel's ObjectToStringHelper (Catel), written for this project; holds only the members
// the project calls. Null gives "null"; other values are written in the given culture (invariant by
// default), dates round-trip.
using System;
using System.Globalization;

namespace Catel
{
    public static class ObjectToStringHelper
    {
        public static string ToString(object instance) => ToString(instance, CultureInfo.InvariantCulture);

        public static string ToString(object instance, CultureInfo cultureInfo)
        {
            switch (instance)
            {
                case null:
                    return "null";
                case DateTime dateTime:
                    return dateTime.ToString("o", cultureInfo);
                case DateTimeOffset dateTimeOffset:
                    return dateTimeOffset.ToString("o", cultureInfo);
                case Type type:
                    return type.AssemblyQualifiedName;
                case IFormattable formattable:
                    return formattable.ToString(null, cultureInfo);
                default:
                    return instance.ToString();
            }
        }
    }
}
