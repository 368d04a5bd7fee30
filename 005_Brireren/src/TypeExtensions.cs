/*
 * Converts between text and values of a CLR type through its TypeConverter. Empty text is null
 * for a nullable type; the default value of a value type is its zero value.
 */
namespace Brireren
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

    public static class TypeExtensions
    {
        /// <summary>
        /// The type's name as the field type lists show it to the user.
        /// </summary>
        public static string GetUserFriendlyName(this Type type)
        {
            return Catel.Reflection.ReflectionExtensions.ConvertToUserFriendlyString(type);
        }

        public static object GetDefaultValue(Type type)
        {
            return type.IsValueType && Nullable.GetUnderlyingType(type) is null ? Activator.CreateInstance(type) : null;
        }

        public static string ConvertToString(Type type, object value)
        {
            if (value is null)
            {
                return string.Empty;
            }

            return value is IFormattable formattable ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
        }

        public static object ConvertFromString(Type type, string stringValue, CultureInfo cultureInfo)
        {
            var underlyingType = Nullable.GetUnderlyingType(type);
            if (string.IsNullOrEmpty(stringValue) && (underlyingType is not null || !type.IsValueType))
            {
                return type == typeof(string) ? stringValue : null;
            }

            return TypeDescriptor.GetConverter(underlyingType ?? type).ConvertFromString(null, cultureInfo, stringValue);
        }

        public static bool TryConvertFromString(Type type, string stringValue, CultureInfo cultureInfo, out object value)
        {
            try
            {
                value = ConvertFromString(type, stringValue, cultureInfo);
                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is NotSupportedException || ex is ArgumentException || ex.InnerException is FormatException)
            {
                value = GetDefaultValue(type);
                return false;
            }
        }
    }
}
