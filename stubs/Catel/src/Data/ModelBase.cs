// Stand-in for Catel's ModelBase (Catel.Data), written for this project; holds only the members the
// project calls. Properties registered with RegisterProperty live in a per-model property bag; a
// change raises PropertyChanged, calls the registered change handler and marks the model dirty.
// Validate collects the results of ValidateFields and ValidateBusinessRules into ValidationContext.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Catel.Data
{
    public class ModelBase : ObservableObject
    {
        private static readonly ConcurrentDictionary<Type, PropertyData[]> RegisteredProperties = new ConcurrentDictionary<Type, PropertyData[]>();

        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private int _changeCallbacksSuspended;
        private bool _isValidated;

        public ModelBase()
        {
            foreach (var property in GetRegisteredProperties(GetType()))
            {
                _values[property.Name] = property.GetDefaultValue();
            }
        }

        public bool IsDirty { get; protected set; }

        /// <summary>
        /// The results of the last <see cref="Validate"/> call.
        /// </summary>
        public IValidationContext ValidationContext { get; private set; } = new ValidationContext();

        public bool HasErrors => ValidationContext.HasErrors;

        public bool HasWarnings => ValidationContext.HasWarnings;

        protected bool HideValidationResults { get; set; }

        public static PropertyData RegisterProperty(string name, Type type, object defaultValue = null,
            EventHandler<AdvancedPropertyChangedEventArgs> propertyChangedEventHandler = null, bool includeInSerialization = true)
            => new PropertyData(name, type, defaultValue is null ? null : () => defaultValue, propertyChangedEventHandler, includeInSerialization);

        public static PropertyData RegisterProperty(string name, Type type, Func<object> createDefaultValue,
            EventHandler<AdvancedPropertyChangedEventArgs> propertyChangedEventHandler = null, bool includeInSerialization = true)
            => new PropertyData(name, type, createDefaultValue, propertyChangedEventHandler, includeInSerialization);

        public static PropertyData RegisterProperty<TValue>(string name, Func<TValue> createDefaultValue = null,
            EventHandler<AdvancedPropertyChangedEventArgs> propertyChangedEventHandler = null, bool includeInSerialization = true)
            => new PropertyData(name, typeof(TValue), createDefaultValue is null ? null : () => createDefaultValue(), propertyChangedEventHandler, includeInSerialization);

        /// <summary>
        /// The properties registered by the type and its base types (their static PropertyData fields).
        /// </summary>
        public static IReadOnlyList<PropertyData> GetRegisteredProperties(Type type)
            => RegisteredProperties.GetOrAdd(type, t =>
            {
                var result = new List<PropertyData>();
                for (var current = t; current is not null && current != typeof(object); current = current.BaseType)
                {
                    foreach (var field in current.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                                                  .Where(x => x.FieldType == typeof(PropertyData)))
                    {
                        if (field.GetValue(null) is PropertyData data && result.All(x => x.Name != data.Name))
                        {
                            result.Add(data);
                        }
                    }
                }

                return result.ToArray();
            });

        public bool IsPropertyRegistered(string name) => _values.ContainsKey(name);

        protected TValue GetValue<TValue>(PropertyData property)
        {
            var value = GetValue(property);
            return value is null ? default : (TValue)value;
        }

        protected object GetValue(PropertyData property)
        {
            Argument.IsNotNull(nameof(property), property);

            // A PropertyData that the type never registered is silently added to the bag on first
            // read in this stub; Catel instead throws PropertyNotRegisteredException for a
            // property that is not registered on the model type.
            if (!_values.TryGetValue(property.Name, out var value))
            {
                value = property.GetDefaultValue();
                _values[property.Name] = value;
            }

            return value;
        }

        // Validation runs when asked for (Validate), so the moment of validation is not chosen here.
        protected void SetValue<TValue>(PropertyData property, TValue value, bool notifyOnChange = true, bool validateSynchronously = true)
            => SetValue(property, (object)value, notifyOnChange);

        protected void SetValue(PropertyData property, object value, bool notifyOnChange = true, bool validateSynchronously = true)
        {
            Argument.IsNotNull(nameof(property), property);

            var oldValue = GetValue(property);
            if (Equals(oldValue, value))
            {
                return;
            }

            _values[property.Name] = value;
            _isValidated = false;
            IsDirty = true;

            if (notifyOnChange)
            {
                var e = new AdvancedPropertyChangedEventArgs(this, property.Name, oldValue, value);
                RaisePropertyChanged(e);
                if (_changeCallbacksSuspended == 0)
                {
                    property.PropertyChangedEventHandler?.Invoke(this, e);
                }
            }
        }

        internal object GetValueForSerialization(PropertyData property) => GetValue(property);

        internal void SetValueForSerialization(PropertyData property, object value) => SetValue(property, value);

        /// <summary>
        /// While the returned token lives, registered change handlers are not called (PropertyChanged is still raised).
        /// </summary>
        protected IDisposable SuspendChangeCallbacks()
        {
            _changeCallbacksSuspended++;
            return new DisposableToken(() => _changeCallbacksSuspended--);
        }

        /// <summary>
        /// Runs the field and business rule validation. Without <paramref name="force"/> nothing happens when no
        /// property changed since the last validation.
        /// </summary>
        public void Validate(bool force = false)
        {
            if (_isValidated && !force)
            {
                return;
            }

            var context = new ValidationContext();

            OnValidatingFields(context);
            var fieldResults = new List<IFieldValidationResult>();
            ValidateFields(fieldResults);
            foreach (var result in fieldResults)
            {
                context.Add(result);
            }

            OnValidatingBusinessRules(context);
            var businessRuleResults = new List<IBusinessRuleValidationResult>();
            ValidateBusinessRules(businessRuleResults);
            foreach (var result in businessRuleResults)
            {
                context.Add(result);
            }

            _isValidated = true;
            ValidationContext = context;
            OnValidated(context);
            RaisePropertyChanged(nameof(ValidationContext));
        }

        protected virtual void OnValidatingFields(IValidationContext validationContext)
        {
        }

        protected virtual void ValidateFields(List<IFieldValidationResult> validationResults)
        {
        }

        protected virtual void OnValidatingBusinessRules(IValidationContext validationContext)
        {
        }

        protected virtual void ValidateBusinessRules(List<IBusinessRuleValidationResult> validationResults)
        {
        }

        protected virtual void OnValidated(IValidationContext validationContext)
        {
        }

        private sealed class DisposableToken : IDisposable
        {
            private Action _dispose;

            public DisposableToken(Action dispose)
            {
                _dispose = dispose;
            }

            public void Dispose()
            {
                _dispose?.Invoke();
                _dispose = null;
            }
        }
    }
}
