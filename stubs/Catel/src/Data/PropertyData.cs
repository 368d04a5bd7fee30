// Stand-in for Catel's PropertyData (Catel.Data), written for this project; holds only the members
// the project calls. Describes one property registered with ModelBase.RegisterProperty.
using System;

namespace Catel.Data
{
    public class PropertyData
    {
        private readonly Func<object> _createDefaultValue;

        public PropertyData(string name, Type type, Func<object> createDefaultValue, EventHandler<AdvancedPropertyChangedEventArgs> propertyChangedEventHandler, bool includeInSerialization)
        {
            Argument.IsNotNullOrWhitespace(nameof(name), name);
            Argument.IsNotNull(nameof(type), type);

            Name = name;
            Type = type;
            _createDefaultValue = createDefaultValue;
            PropertyChangedEventHandler = propertyChangedEventHandler;
            IncludeInSerialization = includeInSerialization;
        }

        public string Name { get; }

        public Type Type { get; }

        public bool IncludeInSerialization { get; }

        public EventHandler<AdvancedPropertyChangedEventArgs> PropertyChangedEventHandler { get; }

        /// <summary>
        /// The default value for a new model: the registered default (created anew for each model), or the
        /// type's default when none was registered.
        /// </summary>
        public object GetDefaultValue()
        {
            var value = _createDefaultValue?.Invoke();
            if (value is null && Type.IsValueType && Nullable.GetUnderlyingType(Type) is null)
            {
                value = Activator.CreateInstance(Type);
            }

            return value;
        }

        public override string ToString() => Name;
    }
}
