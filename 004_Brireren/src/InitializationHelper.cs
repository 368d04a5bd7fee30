/*
 * Finds every type that implements the given initializer interface and creates each one through
 * the default type factory, which resolves its constructor dependencies. It then calls Initialize
 * on each instance. Instances that are not an IInitializer are skipped, and the factory cache is
 * cleared after every call.
 */
using Catel;
using Catel.IoC;
using Catel.Logging;
using Catel.Reflection;

namespace Brireren
{
    public static class InitializationHelper
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(InitializationHelper));

        public static void Initialize<TInitializer>()
            where TInitializer : IInitializer
        {
            var typeFactory = TypeFactory.Default;

            var types = TypeCache.GetTypesImplementingInterface(typeof(TInitializer));
            Log.Debug("Found {0} types implementing {1}", types.Length, typeof(TInitializer).Name);

            foreach (var type in types)
            {
                Log.Debug("Initializing {0}", type.Name);

                var instance = typeFactory.CreateInstance(type) as IInitializer;
                if (instance is not null)
                {
                    instance.Initialize();

                    // Make sure each initializer gets a fresh instance as well
                    typeFactory.ClearCache();
                }
            }
        }
    }
}
