// Stand-in for Catel's ViewModelBase (Catel.MVVM), written for this project; holds only the members the project calls.
// Lifecycle: InitializeViewModelAsync runs InitializeAsync once; SaveViewModelAsync saves the nested view models, then
// validates and runs SaveAsync; CancelViewModelAsync cancels the nested view models, then runs CancelAsync;
// CloseViewModelAsync runs CloseAsync once and raises Closed.
// [ViewModelToModel] properties take their value from the model when the view model initializes and write changes back.
// Every property change, and a nested view model registering or leaving, lets the view model's commands re-evaluate
// whether they can run (a command may read its nested view models).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Catel.Data;
using Catel.Threading;

namespace Catel.MVVM
{
    public abstract class ViewModelBase : ModelBase, IViewModel
    {
        private readonly List<(PropertyInfo ViewModelProperty, PropertyInfo ModelProperty, string ModelPropertyName)> _mappings;
        private readonly HashSet<INotifyPropertyChanged> _subscribedModels = new HashSet<INotifyPropertyChanged>();
        private readonly List<IViewModel> _childViewModels = new List<IViewModel>();
        private string _title;
        private bool _isSynchronizingModels;

        protected ViewModelBase()
        {
            ViewModelCommandManager = new ViewModelCommandManager(this);
            _mappings = DetermineMappings(GetType());

            Catel.MVVM.ViewModelManager.Add(this);
        }

        public event EventHandler<ViewModelClosedEventArgs> Closed;

        public virtual string Title
        {
            get => _title;
            protected set
            {
                if (_title == value)
                {
                    return;
                }

                _title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        public bool IsInitialized { get; private set; }

        public bool IsClosing { get; private set; }

        public bool IsClosed { get; private set; }

        public bool IsSaved { get; private set; }

        public bool IsCanceled { get; private set; }

        protected bool DeferValidationUntilFirstSaveCall { get; set; }

        protected IViewModelCommandManager ViewModelCommandManager { get; }

        public async Task InitializeViewModelAsync()
        {
            if (IsInitialized)
            {
                return;
            }

            IsInitialized = true;

            // Unlike Catel, which calls BeginEdit at this point on each [Model] model that
            // implements IEditableObject while SupportIEditableObject is true, this stub never
            // reads that flag and only copies the mapped model values into the view model.
            SynchronizeFromModels();

            await InitializeAsync();
        }

        public async Task<bool> SaveViewModelAsync()
        {
            if (IsClosed)
            {
                return false;
            }

            // The view models of the views nested in this one's view are saved first, as their own code expects.
            foreach (var childViewModel in GetChildViewModels())
            {
                if (!await childViewModel.SaveViewModelAsync())
                {
                    return false;
                }
            }

            DeferValidationUntilFirstSaveCall = false;
            Validate(true);
            if (HasErrors)
            {
                return false;
            }

            // Catel calls EndEdit on IEditableObject models after a successful save; this stub
            // does not, so a model simply keeps the values that the mappings already wrote into it
            // on each property change.
            var saved = await SaveAsync();
            IsSaved = saved;
            return saved;
        }

        public async Task<bool> CancelViewModelAsync()
        {
            if (IsClosed)
            {
                return false;
            }

            foreach (var childViewModel in GetChildViewModels())
            {
                await childViewModel.CancelViewModelAsync();
            }

            // Catel calls CancelEdit on IEditableObject models here, which rolls them back; this
            // stub does not, so values that the mappings already wrote into a model stay there
            // after a cancel.
            var canceled = await CancelAsync();
            IsCanceled = canceled;
            return canceled;
        }

        public async Task CloseViewModelAsync(bool? result)
        {
            if (IsClosed || IsClosing)
            {
                return;
            }

            IsClosing = true;

            try
            {
                await CloseAsync();
            }
            finally
            {
                IsClosing = false;
            }

            IsClosed = true;

            foreach (var model in _subscribedModels)
            {
                model.PropertyChanged -= OnModelPropertyChanged;
            }

            _subscribedModels.Clear();
            Catel.MVVM.ViewModelManager.Remove(this);

            Closed?.Invoke(this, new ViewModelClosedEventArgs(this, result));
        }

        public Task CloseViewModelAsync() => CloseViewModelAsync(null);

        public async Task<bool> SaveAndCloseViewModelAsync()
        {
            var saved = await SaveViewModelAsync();
            if (saved)
            {
                await CloseViewModelAsync(true);
            }

            return saved;
        }

        public async Task<bool> CancelAndCloseViewModelAsync()
        {
            var canceled = await CancelViewModelAsync();
            if (canceled)
            {
                await CloseViewModelAsync(false);
            }

            return canceled;
        }

        /// <summary>
        /// The view models of the views shown inside this view model's view (registered by the stand-in user control),
        /// until they close.
        /// </summary>
        protected IEnumerable<IViewModel> GetChildViewModels()
        {
            lock (_childViewModels)
            {
                return _childViewModels.ToArray();
            }
        }

        internal void RegisterChildViewModel(IViewModel viewModel)
        {
            lock (_childViewModels)
            {
                if (_childViewModels.Contains(viewModel))
                {
                    return;
                }

                _childViewModels.Add(viewModel);
            }

            viewModel.Closed += OnChildViewModelClosed;
            ViewModelCommandManager.InvalidateCommands();
        }

        internal void UnregisterChildViewModel(IViewModel viewModel)
        {
            lock (_childViewModels)
            {
                _childViewModels.Remove(viewModel);
            }

            viewModel.Closed -= OnChildViewModelClosed;
            ViewModelCommandManager.InvalidateCommands();
        }

        private void OnChildViewModelClosed(object sender, ViewModelClosedEventArgs e) => UnregisterChildViewModel(e.ViewModel);

        protected virtual Task InitializeAsync() => TaskHelper.Completed;

        protected virtual Task<bool> SaveAsync() => Task.FromResult(true);

        protected virtual Task<bool> CancelAsync() => Task.FromResult(true);

        protected virtual Task CloseAsync() => TaskHelper.Completed;

        protected override void OnPropertyChanged(AdvancedPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // A change may enable or disable the view model's commands.
            ViewModelCommandManager.InvalidateCommands();

            if (_isSynchronizingModels || string.IsNullOrEmpty(e.PropertyName))
            {
                return;
            }

            foreach (var mapping in _mappings.Where(x => x.ViewModelProperty.Name == e.PropertyName))
            {
                var model = mapping.ModelProperty.GetValue(this);
                var modelProperty = (model is null ? null : GetModelProperty(model.GetType(), mapping.ModelPropertyName));
                if (modelProperty is not null && modelProperty.CanWrite)
                {
                    modelProperty.SetValue(model, mapping.ViewModelProperty.GetValue(this));
                }
            }

            if (_mappings.Any(x => x.ModelProperty.Name == e.PropertyName))
            {
                SynchronizeFromModels();
            }

            if (IsInitialized && !DeferValidationUntilFirstSaveCall && e.PropertyName != nameof(HasErrors) && e.PropertyName != nameof(HasWarnings)
                && e.PropertyName != nameof(ValidationContext))
            {
                Validate(true);
            }
        }

        private void SynchronizeFromModels()
        {
            _isSynchronizingModels = true;

            try
            {
                foreach (var mapping in _mappings)
                {
                    var model = mapping.ModelProperty.GetValue(this);
                    if (model is null)
                    {
                        continue;
                    }

                    if (model is INotifyPropertyChanged notifyingModel && _subscribedModels.Add(notifyingModel))
                    {
                        notifyingModel.PropertyChanged += OnModelPropertyChanged;
                    }

                    var modelProperty = GetModelProperty(model.GetType(), mapping.ModelPropertyName);
                    if (modelProperty is not null && modelProperty.CanRead && mapping.ViewModelProperty.CanWrite)
                    {
                        mapping.ViewModelProperty.SetValue(this, modelProperty.GetValue(model));
                    }
                }
            }
            finally
            {
                _isSynchronizingModels = false;
            }
        }

        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_isSynchronizingModels)
            {
                return;
            }

            _isSynchronizingModels = true;

            try
            {
                foreach (var mapping in _mappings.Where(x => x.ModelPropertyName == e.PropertyName || string.IsNullOrEmpty(e.PropertyName)))
                {
                    if (!ReferenceEquals(mapping.ModelProperty.GetValue(this), sender) || !mapping.ViewModelProperty.CanWrite)
                    {
                        continue;
                    }

                    var modelProperty = GetModelProperty(sender.GetType(), mapping.ModelPropertyName);
                    if (modelProperty is not null && modelProperty.CanRead)
                    {
                        mapping.ViewModelProperty.SetValue(this, modelProperty.GetValue(sender));
                    }
                }
            }
            finally
            {
                _isSynchronizingModels = false;
            }
        }

        /// <summary>
        /// The model's public property of that name declared nearest to its own type: a model hiding a base property
        /// (e.g. with <c>new</c>) maps to its own one.
        /// </summary>
        private static PropertyInfo GetModelProperty(Type modelType, string propertyName)
        {
            for (var type = modelType; type is not null; type = type.BaseType)
            {
                var property = type.GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property is not null)
                {
                    return property;
                }
            }

            return null;
        }

        private static List<(PropertyInfo, PropertyInfo, string)> DetermineMappings(Type viewModelType)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

            var properties = viewModelType.GetProperties(flags);
            var modelProperties = properties.Where(x => x.GetCustomAttribute<ModelAttribute>(true) is not null).ToList();
            var mappings = new List<(PropertyInfo, PropertyInfo, string)>();

            foreach (var property in properties)
            {
                var attribute = property.GetCustomAttribute<ViewModelToModelAttribute>(true);
                if (attribute is null)
                {
                    continue;
                }

                var modelProperty = string.IsNullOrEmpty(attribute.Model)
                    ? (modelProperties.Count == 1 ? modelProperties[0] : null)
                    : properties.FirstOrDefault(x => x.Name == attribute.Model);
                if (modelProperty is null)
                {
                    throw new InvalidOperationException($"View model '{viewModelType.Name}' maps '{property.Name}' to a model it does not have");
                }

                mappings.Add((property, modelProperty, string.IsNullOrEmpty(attribute.Property) ? property.Name : attribute.Property));
            }

            return mappings;
        }
    }
}
