// Stand-in for Catel's reflection extension methods (Catel.Reflection), written for this project;
// holds only the members the project calls.
using System;
using System.Linq;
using System.Reflection;

namespace Catel.Reflection
{
    public static class ReflectionExtensions
    {
        public static Type UnwrapIfNullable(this Type type) => Nullable.GetUnderlyingType(type) ?? type;

        /// <summary>
        /// The type's name as a reader writes it: "Int32?", "List<String>".
        /// </summary>
        public static string ConvertToUserFriendlyString(this Type type)
        {
            var underlyingType = Nullable.GetUnderlyingType(type);
            if (underlyingType is not null)
            {
                return underlyingType.ConvertToUserFriendlyString() + "?";
            }

            if (!type.IsGenericType)
            {
                return type.Name;
            }

            var name = type.Name.Substring(0, type.Name.IndexOf('`'));
            return $"{name}<{string.Join(", ", System.Linq.Enumerable.Select(type.GetGenericArguments(), x => x.ConvertToUserFriendlyString()))}>";
        }

        public static Assembly GetAssemblyEx(this Type type) => type.Assembly;

        public static bool IsClassEx(this Type type) => type.IsClass;

        public static bool IsAbstractEx(this Type type) => type.IsAbstract;

        public static bool IsAssignableFromEx(this Type type, Type typeToCheck) => type.IsAssignableFrom(typeToCheck);

        public static bool ImplementsInterfaceEx<TInterface>(this Type type) => typeof(TInterface).IsAssignableFrom(type) && type != typeof(TInterface);

        public static string GetSafeFullName(this Type type, bool fullyQualifiedAssemblyName)
            => fullyQualifiedAssemblyName ? $"{type.FullName}, {type.Assembly.GetName().Name}" : type.FullName;

        public static FieldInfo GetFieldEx(this Type type, string name, BindingFlags bindingFlags) => type.GetField(name, bindingFlags);

        public static MethodInfo GetMethodEx(this Type type, string name, Type[] types)
            => type.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy, null, types, null);

        /// <summary>
        /// The public property with the given name, from the type or (with <paramref name="flattenHierarchy"/>) its base
        /// types; static properties only when allowed; else an explicitly implemented interface property when allowed.
        /// </summary>
        public static PropertyInfo GetPropertyEx(this Type type, string name, bool flattenHierarchy, bool allowStaticProperties, bool allowExplicitInterfaceProperties)
        {
            var flags = BindingFlags.Public | BindingFlags.Instance;
            if (allowStaticProperties)
            {
                flags |= BindingFlags.Static;
            }

            flags |= flattenHierarchy ? BindingFlags.FlattenHierarchy : BindingFlags.DeclaredOnly;

            var property = type.GetProperties(flags).FirstOrDefault(x => x.Name == name);
            if (property is null && allowExplicitInterfaceProperties)
            {
                property = type.GetInterfaces().Select(x => x.GetProperty(name)).FirstOrDefault(x => x is not null);
            }

            return property;
        }
    }
}
