/*
 * Applies a field's Trim settings to a value: Start trims the leading, End the trailing white space.
 * A null value or a field without Trim settings gives the value unchanged.
 */
using System.Linq;

namespace Brireren.DataValidation
{
    public static class TrimValueProvider
    {
        public static string GetValue(Field field, string value)
        {
            if (value is null || field.Trim is null)
            {
                return value;
            }

            if (field.Trim.Contains(FieldTrimEnum.Start))
            {
                value = value.TrimStart();
            }

            if (field.Trim.Contains(FieldTrimEnum.End))
            {
                value = value.TrimEnd();
            }

            return value;
        }
    }
}
