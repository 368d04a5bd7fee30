// Stand-in for Orc.FilterBuilder, written for this project; holds only the members the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Orc.FilterBuilder
{
    public static class TargetTypeExtensions
    {
        /// <summary>
        /// The item type of the collection: T of the IEnumerable&lt;T&gt; it implements, else the type of its first item;
        /// null when neither is known.
        /// </summary>
        public static Type GetTargetType(this IEnumerable collection)
        {
            if (collection is null)
            {
                return null;
            }

            var collectionType = collection.GetType();
            var enumerableType = collectionType.IsGenericType && collectionType.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? collectionType
                : collectionType.GetInterfaces().FirstOrDefault(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            if (enumerableType is not null && enumerableType.GetGenericArguments()[0] != typeof(object))
            {
                return enumerableType.GetGenericArguments()[0];
            }

            return collection.Cast<object>().FirstOrDefault(x => x is not null)?.GetType();
        }
    }
}
