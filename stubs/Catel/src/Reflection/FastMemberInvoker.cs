// Stand-in for Catel's FastMemberInvoker (Catel.Reflection), written for this project; holds only the
// members the project calls. Reads public instance properties by name, caching the lookups.
using System.Collections.Concurrent;
using System.Reflection;

namespace Catel.Reflection
{
    public class FastMemberInvoker<TEntity>
    {
        private readonly ConcurrentDictionary<string, PropertyInfo> _properties = new ConcurrentDictionary<string, PropertyInfo>();

        public bool TryGetPropertyValue<TValue>(TEntity entity, string propertyName, out TValue value)
        {
            value = default;
            if (entity is null || string.IsNullOrEmpty(propertyName))
            {
                return false;
            }

            var property = _properties.GetOrAdd(propertyName, name => typeof(TEntity).GetProperty(name, BindingFlags.Instance | BindingFlags.Public));
            if (property is null || !property.CanRead || property.GetValue(entity) is not TValue typedValue)
            {
                return false;
            }

            value = typedValue;
            return true;
        }
    }
}
