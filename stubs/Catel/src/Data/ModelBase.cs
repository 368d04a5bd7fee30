// Stand-in for Catel's ModelBase (Catel.Data), written for this project; holds only the members the project calls.
// A property bag: properties registered with RegisterProperty are stored per instance, SetValue notifies
// (the registered callback first, then PropertyChanged), and Validate collects field and business rule results.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Catel.Data
{
    public class ModelBase : ObservableObject
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private readonly object _lock = new object();
        private IValidationContext _validationContext = new ValidationContext();

        public bool HasErrors => _validationContext.HasErrors;

        public bool HasWarnings => _validationContext.HasWarnings;

        protected bool IsValidated { get; private set; }

        public static PropertyData RegisterProperty(string name, Type type, object defaultValue = null, EventHandler<AdvancedPropertyChangedEventArgs> propertyChangedEventHandler = null)
            => new PropertyData(name, type, () => defaultValue, propertyChangedEventHandler);

        public static PropertyData RegisterProperty(string name, Type type, Func<object> createDefaultValue, EventHandler<AdvancedPropertyChangedEventArgs> propertyChangedEventHandler = null)
            => new PropertyData(name, type, createDefaultValue, propertyChangedEventHandler);

        public static PropertyData RegisterProperty<TValue>(string name, Func<TValue> createDefaultValue = null, EventHandler<AdvancedPropertyChangedEventArgs> propertyChangedEventHandler = null)
            => new PropertyData(name, typeof(TValue), createDefaultValue is null ? null : () => createDefaultValue(), propertyChangedEventHandler);

        protected TValue GetValue<TValue>(PropertyData property)
        {
            var value = GetValue(property);
            return value is null ? default : (TValue)value;
        }

        protected object GetValue(PropertyData property)
        {
            Argument.IsNotNull(nameof(property), property);

            lock (_lock)
            {
                if (!_values.TryGetValue(property.Name, out var value))
                {
                    value = property.GetDefaultValue();
                    _values[property.Name] = value;
                }

                return value;
            }
        }

        protected void SetValue(PropertyData property, object value, bool validateSynchronously = true)
        {
            Argument.IsNotNull(nameof(property), property);

            object oldValue;
            lock (_lock)
            {
                oldValue = _values.TryGetValue(property.Name, out var existing) ? existing : property.GetDefaultValue();
                if (Equals(oldValue, value))
                {
                    _values[property.Name] = value;
                    return;
                }

                _values[property.Name] = value;
            }

            var e = new AdvancedPropertyChangedEventArgs(this, property.Name, oldValue, value);
            property.PropertyChangedEventHandler?.Invoke(this, e);
            RaisePropertyChanged(this, e);
        }

        public void Validate(bool force = false)
        {
            if (IsValidated && !force)
            {
                return;
            }

            var fieldResults = new List<IFieldValidationResult>();
            ValidateFields(fieldResults);

            var businessRuleResults = new List<IBusinessRuleValidationResult>();
            ValidateBusinessRules(businessRuleResults);

            var context = new ValidationContext();
            foreach (var result in fieldResults)
            {
                context.Add(result);
            }

            foreach (var result in businessRuleResults)
            {
                context.Add(result);
            }

            OnValidatingBusinessRules(context);

            _validationContext = context;
            IsValidated = true;

            RaisePropertyChanged(nameof(HasErrors));
            RaisePropertyChanged(nameof(HasWarnings));
        }

        protected IValidationContext GetValidationContext() => _validationContext;

        protected virtual void ValidateFields(List<IFieldValidationResult> validationResults)
        {
        }

        protected virtual void ValidateBusinessRules(List<IBusinessRuleValidationResult> validationResults)
        {
        }

        protected virtual void OnValidatingBusinessRules(IValidationContext validationContext)
        {
        }

        protected override void OnPropertyChanged(AdvancedPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.PropertyName != nameof(HasErrors) && e.PropertyName != nameof(HasWarnings))
            {
                IsValidated = false;
            }
        }

        internal IEnumerable<IValidationResult> GetErrorsInternal() => _validationContext.GetValidations().Where(x => x.ValidationResultType == ValidationResultType.Error);
    }
}
