// Stand-in for Catel's StringToObjectHelper (Catel), written for this project; holds only the members
// the project calls. Reads what ObjectToStringHelper writes (invariant culture).
using System;
using System.ComponentModel;
using System.Globalization;

namespace Catel
{
    public static class StringToObjectHelper
    {
        public static double ToDouble(string value) => double.Parse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture);

        public static object ToRightType(Type targetType, string value)
        {
            Argument.IsNotNull(nameof(targetType), targetType);

            var type = Nullable.GetUnderlyingType(targetType) ?? targetType;
            if (value is null || (value == "null" && type != typeof(string)) || (value.Length == 0 && type != typeof(string) && type != targetType))
            {
                return type.IsValueType && type == targetType ? Activator.CreateInstance(type) : null;
            }

            if (type == typeof(string) || type == typeof(object))
            {
                return value;
            }

            if (type.IsEnum)
            {
                return Enum.Parse(type, value, true);
            }

            if (type == typeof(bool))
            {
                return bool.Parse(value);
            }

            if (type == typeof(DateTime))
            {
                return DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }

            if (type == typeof(DateTimeOffset))
            {
                return DateTimeOffset.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }

            if (type == typeof(TimeSpan))
            {
                return TimeSpan.Parse(value, CultureInfo.InvariantCulture);
            }

            if (type == typeof(Guid))
            {
                return Guid.Parse(value);
            }

            if (type == typeof(Type))
            {
                return Type.GetType(value);
            }

            if (typeof(IConvertible).IsAssignableFrom(type))
            {
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }

            var converter = TypeDescriptor.GetConverter(type);
            if (converter.CanConvertFrom(typeof(string)))
            {
                return converter.ConvertFromInvariantString(value);
            }

            throw new NotSupportedException($"Cannot convert a string to '{type.FullName}'");
        }
    }
}
