// Stand-in for Orc.Metadata, written for this project; holds only the members the project calls.
// An object with the metadata of its public readable instance properties (indexers left out).
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Catel;

namespace Orc.Metadata
{
    public class ObjectWithMetadata : IObjectWithMetadata
    {
        public ObjectWithMetadata(object instance)
        {
            Argument.IsNotNull(nameof(instance), instance);

            Instance = instance;
            Metadata = instance.GetType()
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(x => x.CanRead && x.GetIndexParameters().Length == 0 && x.GetMethod is not null && x.GetMethod.IsPublic)
                .Select(x => (IMetadata)new PropertyMetadata(x))
                .ToList();
        }

        public object Instance { get; }

        public IEnumerable<IMetadata> Metadata { get; }
    }
}
