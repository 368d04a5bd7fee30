// Stand-in for Catel's type extension methods (Catel.Reflection), written for this project; holds only the members the
// project calls.
using System;
using System.Reflection;

namespace Catel.Reflection
{
    public static class TypeInspectionExtensions
    {
        /// <summary>
        /// True for Nullable&lt;T&gt; (int?, bool?...), false for every other type.
        /// </summary>
        public static bool IsNullableType(this Type type)
        {
            Argument.IsNotNull(nameof(type), type);

            return Nullable.GetUnderlyingType(type) is not null;
        }

        /// <summary>
        /// The attribute of the type (inherited ones included) when it has one.
        /// </summary>
        public static bool TryGetAttribute<TAttribute>(this Type type, out TAttribute attribute)
            where TAttribute : Attribute
        {
            Argument.IsNotNull(nameof(type), type);

            attribute = type.GetCustomAttribute<TAttribute>(true);
            return attribute is not null;
        }
    }
}
