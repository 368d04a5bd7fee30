// Stand-in for Orc.Metadata, written for this project; holds only the members the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using Catel;
using Catel.Logging;

namespace Orc.Metadata
{
    public static class ObjectWithMetadataExtensions
    {
        private const int MaximumDepth = 10;

        private static readonly ILog Log = LogManager.GetLogger(typeof(ObjectWithMetadataExtensions));

        /// <summary>
        /// The values of the object read once, in metadata order. A value that is itself an object with
        /// properties (not a simple value and not a collection) becomes the list of its own values; an
        /// object already on the path, or one nested deeper than ten levels, is kept as it is, so cycles end.
        /// </summary>
        public static List<IMetadataValue> ToStaticMetadataList(this IObjectWithMetadata objectWithMetadata)
        {
            Argument.IsNotNull(nameof(objectWithMetadata), objectWithMetadata);

            var path = new HashSet<object>(ReferenceEqualityComparer.Instance) { objectWithMetadata.Instance };
            return ToStaticMetadataList(objectWithMetadata, path);
        }

        private static List<IMetadataValue> ToStaticMetadataList(IObjectWithMetadata objectWithMetadata, HashSet<object> path)
        {
            var values = new List<IMetadataValue>();

            foreach (var metadata in objectWithMetadata.Metadata)
            {
                object value;
                try
                {
                    value = metadata.GetValue(objectWithMetadata.Instance);
                }
                catch (Exception ex)
                {
                    Log.Debug(ex, "Cannot read '{0}'", metadata.Name);
                    value = null;
                }

                var child = value;
                if (child is not null && path.Count < MaximumDepth && !IsSimpleValue(child) && !(child is IEnumerable) && path.Add(child))
                {
                    value = ToStaticMetadataList(new ObjectWithMetadata(child), path);
                    path.Remove(child);
                }

                values.Add(new MetadataValue(metadata, value));
            }

            return values;
        }

        private static bool IsSimpleValue(object value)
        {
            var type = value.GetType();
            return type.IsPrimitive || type.IsEnum || value is string || value is decimal || value is DateTime ||
                   value is DateTimeOffset || value is TimeSpan || value is Guid || value is Type || value is Uri;
        }
    }
}
