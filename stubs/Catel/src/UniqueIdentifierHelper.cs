// Stand-in for Catel's UniqueIdentifierHelper (Catel), written for this project; holds only the
// members the project calls. Hands out 1, 2, 3... per type.
using System;
using System.Collections.Generic;

namespace Catel
{
    public static class UniqueIdentifierHelper
    {
        private static readonly Dictionary<Type, int> LastIdentifiers = new Dictionary<Type, int>();

        public static int GetUniqueIdentifier(Type type)
        {
            Argument.IsNotNull(nameof(type), type);

            lock (LastIdentifiers)
            {
                LastIdentifiers.TryGetValue(type, out var last);
                LastIdentifiers[type] = ++last;
                return last;
            }
        }
    }
}
