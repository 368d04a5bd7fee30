// Stand-in for Catel's collection helpers (Catel.Collections), written for this project; holds only
// the members the project calls.
using System.Collections.Generic;

namespace Catel.Collections
{
    public static class CollectionExtensions
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> range)
        {
            foreach (var item in range)
            {
                collection.Add(item);
            }
        }

        public static void ReplaceRange<T>(this ICollection<T> collection, IEnumerable<T> range)
        {
            var items = new List<T>(range);
            collection.Clear();
            collection.AddRange(items);
        }
    }
}
