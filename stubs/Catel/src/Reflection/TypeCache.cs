// Stand-in for Catel's type cache (Catel.Reflection), written for this project; holds only the members the project calls.
// Scans the types of the assemblies loaded in the app domain; types that cannot load (for example WPF types
// where WPF is absent) are skipped.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Catel.Reflection
{
    public static class TypeCache
    {
        public static Type[] GetTypes(Func<Type, bool> predicate = null, bool allowInitialization = true)
        {
            var types = new List<Type>();
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(x => !x.IsDynamic))
            {
                foreach (var type in GetLoadableTypes(assembly))
                {
                    try
                    {
                        if (predicate is null || predicate(type))
                        {
                            types.Add(type);
                        }
                    }
                    catch (Exception ex) when (ex is TypeLoadException || ex is System.IO.FileNotFoundException)
                    {
                        // A type whose base or interfaces cannot load is not a candidate.
                    }
                }
            }

            return types.ToArray();
        }

        private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(x => x is not null);
            }
            catch (Exception ex) when (ex is TypeLoadException || ex is System.IO.FileNotFoundException)
            {
                return Array.Empty<Type>();
            }
        }
    }
}
