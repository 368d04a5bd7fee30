// Stand-in for Orchestra's resource-based third-party notice, written for this project; holds only the members the project calls.
// The text is the embedded resource "<root namespace>.<relative resource name>" of the named assembly, read when the notice is
// created; a missing assembly or resource throws.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Catel;

namespace Orchestra
{
    public class ResourceBasedThirdPartyNotice : ThirdPartyNotice
    {
        public ResourceBasedThirdPartyNotice(string title, string url, string resourceAssemblyName, string resourceRootNamespace, string resourceName)
            : base(title, url, LoadContent(resourceAssemblyName, resourceRootNamespace, resourceName))
        {
        }

        private static string LoadContent(string resourceAssemblyName, string resourceRootNamespace, string resourceName)
        {
            Argument.IsNotNullOrWhitespace(nameof(resourceAssemblyName), resourceAssemblyName);
            Argument.IsNotNullOrWhitespace(nameof(resourceName), resourceName);

            var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => string.Equals(x.GetName().Name, resourceAssemblyName, StringComparison.OrdinalIgnoreCase))
                ?? Assembly.Load(new AssemblyName(resourceAssemblyName));

            var fullResourceName = string.IsNullOrEmpty(resourceRootNamespace) ? resourceName : $"{resourceRootNamespace}.{resourceName}";
            using var stream = assembly.GetManifestResourceStream(fullResourceName);
            if (stream is null)
            {
                throw new InvalidOperationException($"Resource '{fullResourceName}' not found in assembly '{resourceAssemblyName}'");
            }

            using var reader = new StreamReader(stream);
            return reader.ReadToEnd();
        }
    }
}
