// Stand-in for Catel's Argument checks (Catel.Core), written for this project; holds only the
// members the project calls.
using System;
using System.Collections;
using System.Linq.Expressions;

namespace Catel
{
    public static class Argument
    {
        public static void IsNotNull(string paramName, object paramValue)
        {
            if (paramValue is null)
            {
                // Throws without logging, unlike Catel, whose argument checks log the error before
                // throwing.
                throw new ArgumentNullException(paramName);
            }
        }

        public static void IsNotNull<T>(Expression<Func<T>> expression)
        {
            var (name, value) = Read(expression);
            IsNotNull(name, value);
        }

        public static void IsNotNullOrEmpty(string paramName, string paramValue)
        {
            if (string.IsNullOrEmpty(paramValue))
            {
                throw new ArgumentException("Value cannot be null or empty", paramName);
            }
        }

        public static void IsNotNullOrEmpty(Expression<Func<string>> expression)
        {
            var (name, value) = Read(expression);
            IsNotNullOrEmpty(name, (string)value);
        }

        public static void IsNotNullOrWhitespace(string paramName, string paramValue)
        {
            if (string.IsNullOrWhiteSpace(paramValue))
            {
                throw new ArgumentException("Value cannot be null or whitespace", paramName);
            }
        }

        public static void IsNotNullOrWhitespace(Expression<Func<string>> expression)
        {
            var (name, value) = Read(expression);
            IsNotNullOrWhitespace(name, (string)value);
        }

        public static void IsNotNullOrEmptyArray(string paramName, ICollection paramValue)
        {
            if (paramValue is null || paramValue.Count == 0)
            {
                throw new ArgumentException("Value cannot be null or an empty collection", paramName);
            }
        }

        public static void IsOfType(string paramName, object instance, Type requiredType)
        {
            IsNotNull(paramName, instance);
            if (!requiredType.IsInstanceOfType(instance))
            {
                throw new ArgumentException($"Type '{instance.GetType().Name}' should be of type '{requiredType.Name}'", paramName);
            }
        }

        public static void IsNotOutOfRange<T>(string paramName, T paramValue, T minimumValue, T maximumValue)
            where T : IComparable
        {
            if (paramValue.CompareTo(minimumValue) < 0 || paramValue.CompareTo(maximumValue) > 0)
            {
                throw new ArgumentOutOfRangeException(paramName);
            }
        }

        public static void IsMinimal<T>(string paramName, T paramValue, T minimumValue)
            where T : IComparable
        {
            if (paramValue.CompareTo(minimumValue) < 0)
            {
                throw new ArgumentOutOfRangeException(paramName);
            }
        }

        private static (string, object) Read<T>(Expression<Func<T>> expression)
        {
            var name = expression.Body is MemberExpression member ? member.Member.Name : "value";
            return (name, expression.Compile()());
        }
    }
}
