/*
 * Type converters for scheme attributes written as text: comma separated lists, enum names
 * (case-insensitive) and "Entity.Field" references.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Catel.Data;

namespace Brireren.DataValidation.Converters
{
    /// <summary>
    /// Text input goes to the subclass's Convert; any other source type is passed to the base
    /// TypeConverter, which throws NotSupportedException when it cannot convert it.
    /// </summary>
    public abstract class StringConverterBase<T> : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                // Parse errors thrown by Convert reach the caller unchanged.
                return Convert(text);
            }

            return base.ConvertFrom(context, culture, value);
        }

        protected abstract T Convert(string text);

        protected static string[] Split(string text)
        {
            // Splits on commas, trims each part and drops empty ones: "a, ,b" gives ["a", "b"],
            // and an empty string gives an empty array.
            return text.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0).ToArray();
        }
    }

    public class ListStringValuesConverter : StringConverterBase<string[]>
    {
        protected override string[] Convert(string text) => Split(text);
    }

    public class FieldTypeEnumConverter : StringConverterBase<FieldTypeEnum>
    {
        /// <summary>
        /// Case-insensitive; an unknown name throws ArgumentException, and Enum.Parse also accepts
        /// a numeric string.
        /// </summary>
        protected override FieldTypeEnum Convert(string text) => Enum.Parse<FieldTypeEnum>(text.Trim(), true);
    }

    public class FieldTrimEnumConverter : StringConverterBase<FieldTrimEnum[]>
    {
        /// <summary>
        /// Each comma part is parsed on its own, so "start, END" gives [Start, End] and one bad
        /// part fails the whole list.
        /// </summary>
        protected override FieldTrimEnum[] Convert(string text) => Split(text).Select(x => Enum.Parse<FieldTrimEnum>(x, true)).ToArray();
    }

    public class LogLevelConverter : StringConverterBase<ValidationResultType>
    {
        protected override ValidationResultType Convert(string text) => Enum.Parse<ValidationResultType>(text.Trim(), true);
    }

    public class FieldReferenceConverter : StringConverterBase<FieldReference>
    {
        protected override FieldReference Convert(string text)
        {
            // The first dot splits the text, so "A.B.C" gives entity A and field B.C.
            var index = text.IndexOf('.');
            // A dot at the start or end, or no dot at all (index -1), means a part is missing:
            // ".Id", "Customer." and "Customer" all throw.
            if (index <= 0 || index == text.Length - 1)
            {
                throw new FormatException($"'{text}' is not a field reference of the form 'Entity.Field'");
            }

            // For "Customer.Id" the dot is at index 8, giving entity Customer and field Id, each
            // trimmed.
            return new FieldReference(text.Substring(0, index).Trim(), text.Substring(index + 1).Trim());
        }
    }
}
