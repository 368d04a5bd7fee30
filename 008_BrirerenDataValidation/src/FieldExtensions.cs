/*
 * Passes a field's values through TrimValueProvider for that field. The LineValue overload writes
 * the result back into lineValue.Value and returns that same lineValue.
 */
namespace Brireren.DataValidation
{
    public static class FieldExtensions
    {
        public static string GetValue(this Field field, string value)
        {
            return TrimValueProvider.GetValue(field, value);
        }
        public static LineValue GetValue(this Field field, LineValue lineValue)
        {
            var value = TrimValueProvider.GetValue(field, lineValue.Value);
            lineValue.Value = value;

            return lineValue;
        }
    }
}
