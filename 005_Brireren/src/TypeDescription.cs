/*
 * Describes one field type by its CLR type, whether it is nullable, and its underlying type, and
 * converts between text and values of that type. The base methods delegate to TypeExtensions,
 * while derived types override IsMatch and the conversions and may learn a FormatPattern. Equality
 * ignores FormatPattern, so two descriptions of the same type with different learned patterns are
 * equal and collide in a HashSet.
 */
using System;
using System.Globalization;
using Catel;

namespace Brireren
{
    public class TypeDescription : IEquatable<TypeDescription>
    {
        #region Constructors
        public TypeDescription(Type type)
        {
            Argument.IsNotNull(() => type);

            Type = type;

            // For int? this gives UnderlyingType int and IsNullable true. For int or string, the
            // type is its own underlying type.
            var underlyingType = Nullable.GetUnderlyingType(type);
            if (underlyingType is null)
            {
                IsNullable = false;
                UnderlyingType = type;
            }
            else
            {
                IsNullable = true;
                UnderlyingType = underlyingType;
            }
        }

        protected TypeDescription(TypeDescription typeDescription, bool isNullable)
        {
            UnderlyingType = typeDescription.UnderlyingType;
            FormatPattern = typeDescription.FormatPattern;
            IsNullable = isNullable;

            // Type is rebuilt from UnderlyingType when the clone's nullability differs. Cloning a
            // DateTime? description with false gives DateTime, and cloning a DateTime description
            // with true gives Nullable<DateTime>. The format pattern is carried over either way.
            if (typeDescription.IsNullable == isNullable)
            {
                Type = typeDescription.Type;
            }
            else if (isNullable)
            {
                Type = typeof(Nullable<>).MakeGenericType(UnderlyingType);
            }
            else
            {
                Type = UnderlyingType;
            }
        }
        #endregion

        #region Properties
        public bool IsNullable { get; }

        public Type Type { get; }

        /// <summary>
        /// Gets the underlying type. For instance, this property will return <c>int</c> for
        /// an <see cref="Type"/> of type <c>int?</c>.
        /// </summary>
        /// <value>The underlying type.</value>
        public Type UnderlyingType { get; }

        /// <summary>
        /// Derived types set this while they inspect samples; ResetFormatPattern clears it.
        /// </summary>
        public string FormatPattern { get; protected set; }
        #endregion

        #region Methods
        public virtual TypeDescription CloneAs(bool isNullable)
        {
            return new TypeDescription(this, isNullable);
        }

        public void ResetFormatPattern()
        {
            FormatPattern = null;
        }

        public virtual bool IsInstanceOfType(object value)
        {
            return Type.IsInstanceOfType(value);
        }

        public virtual bool IsMatch(string stringValue, CultureInfo cultureInfo)
        {
            // Null or empty text is acceptable only for nullable types, the same rule the derived
            // types follow.
            if (string.IsNullOrEmpty(stringValue))
            {
                return IsNullable;
            }

            return TypeExtensions.TryConvertFromString(Type, stringValue, cultureInfo, out var _);
        }

        public virtual object GetDefaultValue()
        {
            return TypeExtensions.GetDefaultValue(Type);
        }

        public virtual string ConvertToString(object value, CultureInfo cultureInfo)
        {
            return TypeExtensions.ConvertToString(Type, value);
        }

        public virtual object ConvertFromString(string stringValue, CultureInfo cultureInfo)
        {
            return TypeExtensions.ConvertFromString(Type, stringValue, cultureInfo);
        }

        protected object EnsureValueConverted(object value, CultureInfo cultureInfo)
        {
            var stringValue = value as string;
            // For a string type, any non-string value is turned into text through the virtual
            // ConvertToString, which can re-enter a derived override.
            if (Type == typeof(string) && stringValue == null && value != null)
            {
                stringValue = ConvertToString(value, cultureInfo);
                return stringValue;
            }

            // A non-null value that is not a string, or an empty string, is returned unchanged as
            // already typed; an int stays an int.
            if (string.IsNullOrEmpty(stringValue) && !Equals(value, null))
            {
                return value;
            }

            // Only null and non-empty strings reach parsing. For example, "42" becomes 42 for an
            // integer type.
            return ConvertFromString(stringValue, cultureInfo);
        }
        #endregion

        #region IEquatable<TypeDescription> Members
        public override bool Equals(object obj)
        {
            return Equals(obj as TypeDescription);
        }

        public bool Equals(TypeDescription other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Only nullability, Type and UnderlyingType are compared. Derived types that need
            // their runtime type to count override Equals.
            return IsNullable == other.IsNullable &&
                   Type == other.Type &&
                   UnderlyingType == other.UnderlyingType;
        }

        public override int GetHashCode()
        {
            // ReSharper disable NonReadonlyFieldInGetHashCode
            unchecked
            {
                // Multiplying by 397 spreads the three hashes. The unchecked block lets the
                // product wrap instead of throwing on overflow, even in a checked build.
                var result = IsNullable.GetHashCode();
                result = (result * 397) ^ Type.GetHashCode();
                result = (result * 397) ^ UnderlyingType.GetHashCode();
                return result;
            }
            // ReSharper restore NonReadonlyFieldInGetHashCode
        }
        #endregion
    }
}
