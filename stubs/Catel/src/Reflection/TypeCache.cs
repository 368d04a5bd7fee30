// Stand-in for Catel's TypeCache (Catel.Reflection), written for this project; holds only the members
// the project calls. Looks through the types of the assemblies loaded in the application domain.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Catel.Reflection
{
    public static class TypeCache
    {
        public static Type[] GetTypes(Func<Type, bool> predicate = null, bool allowInitialization = false)
            => GetAllTypes().Where(x => predicate is null || predicate(x)).ToArray();

        public static Type[] GetTypesImplementingInterface(Type interfaceType)
        {
            Argument.IsNotNull(nameof(interfaceType), interfaceType);

            return GetAllTypes().Where(x => x != interfaceType && interfaceType.IsAssignableFrom(x)).ToArray();
        }

        /// <summary>
        /// The loaded type with the given full name, whatever its assembly; null when none.
        /// </summary>
        public static Type GetTypeWithoutAssembly(string typeName)
        {
            Argument.IsNotNullOrWhitespace(nameof(typeName), typeName);

            return GetAllTypes().FirstOrDefault(x => x.FullName == typeName);
        }

        private static IEnumerable<Type> GetAllTypes()
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(x => !x.IsDynamic))
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types.Where(x => x is not null).ToArray();
                }

                foreach (var type in types)
                {
                    yield return type;
                }
            }
        }
    }
}
