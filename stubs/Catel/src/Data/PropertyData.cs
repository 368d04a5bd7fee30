// Stand-in for Catel's PropertyData (Catel.Data), written for this project; holds only the members the project calls.
// Describes a property registered on a model: its name, type, default value and change callback.
using System;

namespace Catel.Data
{
    public class PropertyData
    {
        public PropertyData(string name, Type type, Func<object> createDefaultValue, EventHandler<AdvancedPropertyChangedEventArgs> propertyChangedEventHandler)
        {
            Name = name;
            Type = type;
            CreateDefaultValue = createDefaultValue;
            PropertyChangedEventHandler = propertyChangedEventHandler;
        }

        public string Name { get; }

        public Type Type { get; }

        internal Func<object> CreateDefaultValue { get; }

        internal EventHandler<AdvancedPropertyChangedEventArgs> PropertyChangedEventHandler { get; }

        internal object GetDefaultValue()
        {
            var value = CreateDefaultValue?.Invoke();
            if (value is null && Type.IsValueType && Nullable.GetUnderlyingType(Type) is null)
            {
                value = Activator.CreateInstance(Type);
            }

            return value;
        }
    }
}
