// Stand-in for Catel's ResourceHelper (Catel), written for this project; holds only the members the
// project calls. Copies an embedded resource named <root>.<relative name> (root: the assembly name
// unless given) into a stream.
using System.IO;
using System.Reflection;

namespace Catel
{
    public static class ResourceHelper
    {
        public static void ExtractEmbeddedResource(Assembly assembly, string relativeResourceName, Stream targetStream)
            => ExtractEmbeddedResource(assembly, assembly.GetName().Name, relativeResourceName, targetStream);

        public static void ExtractEmbeddedResource(Assembly assembly, string rootNamespace, string relativeResourceName, Stream targetStream)
        {
            Argument.IsNotNull(nameof(assembly), assembly);
            Argument.IsNotNull(nameof(targetStream), targetStream);

            var resourceName = $"{rootNamespace}.{relativeResourceName.Replace('\\', '.').Replace('/', '.')}";
            using var resourceStream = assembly.GetManifestResourceStream(resourceName)
                                       ?? throw new FileNotFoundException($"Embedded resource '{resourceName}' not found in '{assembly.GetName().Name}'");
            resourceStream.CopyTo(targetStream);
        }
    }
}
