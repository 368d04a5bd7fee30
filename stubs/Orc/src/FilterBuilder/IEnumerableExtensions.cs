// Stand-in for Orc.FilterBuilder, written for this project; holds only the members the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Orc.FilterBuilder
{
    public static class IEnumerableExtensions
    {
        /// <summary>
        /// The item type of a collection: the T of the IEnumerable&lt;T&gt; it implements (other than object),
        /// else the type of its first item; null when neither tells.
        /// </summary>
        public static Type GetTargetType(this IEnumerable collection)
        {
            if (collection is null)
            {
                return null;
            }

            var itemType = collection.GetType().GetInterfaces()
                .Concat(new[] { collection.GetType() })
                .Where(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                .Select(x => x.GetGenericArguments()[0])
                .FirstOrDefault(x => x != typeof(object));
            if (itemType is not null)
            {
                return itemType;
            }

            return collection.Cast<object>().FirstOrDefault(x => x is not null)?.GetType();
        }
    }
}
