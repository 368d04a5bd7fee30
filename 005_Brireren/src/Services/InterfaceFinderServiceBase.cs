/*
 * Finds every concrete class that implements T among the loaded types and builds each one once
 * through the type factory; a class that cannot be built is logged and left out.
 */
namespace Brireren.Services
{
    using System;
    using System.Collections.Generic;
    using Catel.IoC;
    using Catel.Logging;
    using Catel.Reflection;

    public abstract class InterfaceFinderServiceBase<T>
        where T : class
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(InterfaceFinderServiceBase<T>));

        private readonly object _lock = new object();
        private List<T> _items;

        protected IEnumerable<T> GetAvailableItems()
        {
            lock (_lock)
            {
                if (_items is null)
                {
                    var typeFactory = this.GetTypeFactory();
                    var items = new List<T>();
                    foreach (var type in TypeCache.GetTypes(x => !x.IsAbstractEx() && x.IsClassEx() && !x.ContainsGenericParameters && x.ImplementsInterfaceEx<T>()))
                    {
                        try
                        {
                            items.Add((T)typeFactory.CreateInstance(type));
                        }
                        catch (Exception ex)
                        {
                            Log.Error(ex, $"Failed to create '{type.FullName}'");
                        }
                    }

                    _items = items;
                }

                return _items;
            }
        }
    }
}
