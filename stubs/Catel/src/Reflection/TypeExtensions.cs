// Stand-in for Catel's type reflection extensions (Catel.Reflection), written for this project; holds only the members the project calls.
using System;
using System.Reflection;

namespace Catel.Reflection
{
    public static class TypeExtensions
    {
        public static bool IsAbstractEx(this Type type) => type.IsAbstract;

        public static bool IsClassEx(this Type type) => type.IsClass;

        public static bool ImplementsInterfaceEx<TInterface>(this Type type) => typeof(TInterface).IsAssignableFrom(type) && type != typeof(TInterface);

        public static MethodInfo GetMethodEx(this Type type, string name, Type[] types)
            => type.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy, null, types, null);
    }
}
