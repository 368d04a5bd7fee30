// Stand-in for Catel's ViewModelBase (Catel.MVVM), written for this project; holds only the members the project calls.
// Lifecycle: InitializeViewModelAsync runs InitializeAsync once; SaveAndClose/CancelAndClose run SaveAsync/CancelAsync
// and then CloseAsync. Properties marked [ViewModelToModel] follow the [Model] property they name: model values are
// copied in when the model is set (or on initialization) and whenever the model notifies; a change of a mapped view
// model property that notifies (a registered property) is written back to the model.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Catel.Data;

namespace Catel.MVVM
{
    public abstract class ViewModelBase : ModelBase, IViewModel
    {
        private sealed class Mapping
        {
            public PropertyInfo ViewModelProperty;
            public string ModelName;
            public string ModelPropertyName;
            public bool Notifies;
        }

        private readonly List<Mapping> _mappings;
        private readonly Dictionary<string, INotifyPropertyChanged> _subscribedModels = new Dictionary<string, INotifyPropertyChanged>();
        private string _title;
        private bool _isMapping;

        protected ViewModelBase()
        {
            var type = GetType();
            _mappings = type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Select(x => (Property: x, Attribute: x.GetCustomAttribute<ViewModelToModelAttribute>()))
                .Where(x => x.Attribute is not null)
                .Select(x => new Mapping
                {
                    ViewModelProperty = x.Property,
                    ModelName = x.Attribute.Model,
                    ModelPropertyName = string.IsNullOrEmpty(x.Attribute.Property) ? x.Property.Name : x.Attribute.Property,
                    Notifies = type.GetField(x.Property.Name + "Property", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy) is not null
                })
                .ToList();
        }

        public virtual string Title
        {
            get { return _title; }
            protected set
            {
                _title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        public bool IsInitialized { get; private set; }

        public bool IsClosing { get; private set; }

        public bool IsClosed { get; private set; }

        internal bool? CloseResult { get; private set; }

        internal event EventHandler<EventArgs> Closed;

        public async Task InitializeViewModelAsync()
        {
            if (IsInitialized)
            {
                return;
            }

            IsInitialized = true;

            // Models held in plain properties raise nothing when set, so they are attached here.
            foreach (var modelName in _mappings.Select(x => x.ModelName).Distinct())
            {
                AttachModel(modelName);
            }

            await InitializeAsync();
        }

        public async Task<bool> SaveAndCloseViewModelAsync()
        {
            if (!await SaveAsync())
            {
                return false;
            }

            await CloseViewModelAsync(true);
            return true;
        }

        public async Task<bool> CancelAndCloseViewModelAsync()
        {
            if (!await CancelAsync())
            {
                return false;
            }

            await CloseViewModelAsync(false);
            return true;
        }

        public async Task CloseViewModelAsync(bool? result)
        {
            if (IsClosing || IsClosed)
            {
                return;
            }

            IsClosing = true;

            await CloseAsync();

            foreach (var model in _subscribedModels.Values)
            {
                model.PropertyChanged -= OnModelPropertyChanged;
            }

            _subscribedModels.Clear();

            CloseResult = result;
            IsClosed = true;
            IsClosing = false;

            Closed?.Invoke(this, EventArgs.Empty);
        }

        protected virtual Task InitializeAsync() => Task.CompletedTask;

        protected virtual Task<bool> SaveAsync() => Task.FromResult(true);

        protected virtual Task<bool> CancelAsync() => Task.FromResult(true);

        protected virtual Task CloseAsync() => Task.CompletedTask;

        protected override void OnPropertyChanged(AdvancedPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (_isMapping || string.IsNullOrEmpty(e.PropertyName))
            {
                return;
            }

            if (IsInitialized && _mappings.Any(x => x.ModelName == e.PropertyName))
            {
                AttachModel(e.PropertyName);
            }

            foreach (var mapping in _mappings.Where(x => x.ViewModelProperty.Name == e.PropertyName))
            {
                var model = GetModel(mapping.ModelName);
                var modelProperty = model?.GetType().GetProperty(mapping.ModelPropertyName);
                if (modelProperty is not null && modelProperty.CanWrite && !Equals(modelProperty.GetValue(model), e.NewValue))
                {
                    modelProperty.SetValue(model, mapping.ViewModelProperty.GetValue(this));
                }
            }
        }

        private object GetModel(string modelName) => GetType().GetProperty(modelName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(this);

        private void AttachModel(string modelName)
        {
            if (_subscribedModels.TryGetValue(modelName, out var previous))
            {
                previous.PropertyChanged -= OnModelPropertyChanged;
                _subscribedModels.Remove(modelName);
            }

            var model = GetModel(modelName);
            if (model is INotifyPropertyChanged notifying)
            {
                notifying.PropertyChanged += OnModelPropertyChanged;
                _subscribedModels[modelName] = notifying;
            }

            foreach (var mapping in _mappings.Where(x => x.ModelName == modelName))
            {
                CopyFromModel(mapping, model);
            }
        }

        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            foreach (var mapping in _mappings.Where(x => _subscribedModels.TryGetValue(x.ModelName, out var model) && ReferenceEquals(model, sender)))
            {
                if (e.HasPropertyChanged(mapping.ModelPropertyName))
                {
                    CopyFromModel(mapping, sender);
                }
            }
        }

        private void CopyFromModel(Mapping mapping, object model)
        {
            var modelProperty = model?.GetType().GetProperty(mapping.ModelPropertyName);
            var setter = mapping.ViewModelProperty.GetSetMethod(true);
            if (modelProperty is null || setter is null)
            {
                return;
            }

            _isMapping = true;
            try
            {
                setter.Invoke(this, new[] { modelProperty.GetValue(model) });
            }
            finally
            {
                _isMapping = false;
            }

            if (!mapping.Notifies)
            {
                // Plain properties raise nothing themselves.
                RaisePropertyChanged(mapping.ViewModelProperty.Name);
            }
        }
    }
}
