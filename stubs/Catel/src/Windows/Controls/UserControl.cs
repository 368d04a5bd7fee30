// Stand-in for Catel's UserControl (Catel.Windows.Controls), written for this project; holds only the members the project calls.
// When loaded, the control takes its view model from its data context (when of its own kind), or creates one by name (...Views.XView ->
// ...ViewModels.XViewModel) with the data context as model, and gives it to its content. [ViewToViewModel] dependency
// properties are kept in step with the view model properties of the same name. A view model the control created is
// closed when the control unloads.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using Catel.IoC;
using Catel.MVVM;
using Catel.MVVM.Views;

namespace Catel.Windows.Controls
{
    public class UserControl : System.Windows.Controls.UserControl
    {
        private readonly List<(DependencyProperty ViewProperty, string ViewModelPropertyName, ViewToViewModelMappingType MappingType)> _mappings;
        private IViewModel _viewModel;
        private ViewModelBase _parentViewModel;
        private bool _createdViewModel;
        private bool _isSynchronizing;

        public UserControl()
        {
            _mappings = DetermineMappings(GetType());

            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
            DataContextChanged += OnDataContextChanged;

            foreach (var mapping in _mappings)
            {
                DependencyPropertyDescriptor.FromProperty(mapping.ViewProperty, GetType())?.AddValueChanged(this, OnViewPropertyChanged);
            }
        }

        /// <summary>
        /// Start-up settings kept for the callers; the stand-in creates no warning/error validators and searches for no
        /// info bar controls, whatever they hold.
        /// </summary>
        public static bool DefaultCreateWarningAndErrorValidatorForViewModelValue { get; set; } = true;

        public static bool DefaultSkipSearchingForInfoBarMessageControlValue { get; set; }

        public IViewModel ViewModel => _viewModel;

        protected virtual void OnViewModelChanged()
        {
        }

        protected virtual void OnLoaded(EventArgs e)
        {
        }

        protected virtual void OnUnloaded(EventArgs e)
        {
        }

        protected virtual void OnViewModelPropertyChanged(PropertyChangedEventArgs e)
        {
        }

        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (_viewModel is null || _viewModel.IsClosed)
            {
                SetViewModel(DetermineViewModel());
            }

            OnLoaded(EventArgs.Empty);

            if (_viewModel is not null)
            {
                await _viewModel.InitializeViewModelAsync();
            }
        }

        private async void OnUnloaded(object sender, RoutedEventArgs e)
        {
            OnUnloaded(EventArgs.Empty);

            var viewModel = _viewModel;
            if (viewModel is not null && _createdViewModel)
            {
                SetViewModel(null);
                await viewModel.CloseViewModelAsync(null);
            }
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (ReferenceEquals(e.NewValue, _viewModel) || !IsLoaded)
            {
                return;
            }

            var oldViewModel = _viewModel;
            var createdOld = _createdViewModel;
            SetViewModel(DetermineViewModel());
            if (oldViewModel is not null && createdOld && !ReferenceEquals(oldViewModel, _viewModel))
            {
                _ = oldViewModel.CloseViewModelAsync(null);
            }

            _ = _viewModel?.InitializeViewModelAsync();
        }

        private IViewModel DetermineViewModel()
        {
            // A view model inherited from an enclosing view of another kind is not this view's: it gets its own.
            var viewModelType = ResolveViewModelType(GetType());
            if (DataContext is IViewModel existing && (viewModelType is null || viewModelType.IsInstanceOfType(existing)))
            {
                _createdViewModel = false;
                return existing;
            }

            if (viewModelType is null)
            {
                return null;
            }

            _createdViewModel = true;
            var viewModelFactory = ServiceLocator.Default.ResolveType<IViewModelFactory>();
            return viewModelFactory.CreateViewModel(viewModelType, DataContext);
        }

        private void SetViewModel(IViewModel viewModel)
        {
            if (ReferenceEquals(_viewModel, viewModel))
            {
                return;
            }

            if (_viewModel is not null)
            {
                _viewModel.PropertyChanged -= OnViewModelPropertyChangedInternal;
                _parentViewModel?.UnregisterChildViewModel(_viewModel);
                _parentViewModel = null;
            }

            _viewModel = viewModel;

            if (viewModel is not null)
            {
                viewModel.PropertyChanged += OnViewModelPropertyChangedInternal;

                // The view model of the nearest enclosing view becomes this view model's parent.
                _parentViewModel = (this.FindVisualAncestor(x => x is FrameworkElement { DataContext: ViewModelBase parent } && !ReferenceEquals(parent, viewModel)) as FrameworkElement)?.DataContext as ViewModelBase;
                _parentViewModel?.RegisterChildViewModel(viewModel);

                if (!ReferenceEquals(DataContext, viewModel) && Content is FrameworkElement content)
                {
                    content.DataContext = viewModel;
                }

                foreach (var mapping in _mappings)
                {
                    if (mapping.MappingType == ViewToViewModelMappingType.TwoWayViewWins || mapping.MappingType == ViewToViewModelMappingType.ViewToViewModel)
                    {
                        CopyViewToViewModel(mapping.ViewProperty, mapping.ViewModelPropertyName);
                    }
                    else
                    {
                        CopyViewModelToView(mapping.ViewProperty, mapping.ViewModelPropertyName);
                    }
                }
            }

            OnViewModelChanged();
        }

        private void OnViewModelPropertyChangedInternal(object sender, PropertyChangedEventArgs e)
        {
            foreach (var mapping in _mappings.Where(x => x.MappingType != ViewToViewModelMappingType.ViewToViewModel && (string.IsNullOrEmpty(e.PropertyName) || x.ViewModelPropertyName == e.PropertyName)))
            {
                CopyViewModelToView(mapping.ViewProperty, mapping.ViewModelPropertyName);
            }

            OnViewModelPropertyChanged(e);
        }

        private void OnViewPropertyChanged(object sender, EventArgs e)
        {
            if (_viewModel is null)
            {
                return;
            }

            foreach (var mapping in _mappings.Where(x => x.MappingType != ViewToViewModelMappingType.ViewModelToView))
            {
                CopyViewToViewModel(mapping.ViewProperty, mapping.ViewModelPropertyName);
            }
        }

        private void CopyViewToViewModel(DependencyProperty viewProperty, string viewModelPropertyName)
        {
            var property = _viewModel?.GetType().GetProperty(viewModelPropertyName, BindingFlags.Public | BindingFlags.Instance);
            if (_isSynchronizing || property is null || !property.CanWrite)
            {
                return;
            }

            var value = GetValue(viewProperty);
            if (Equals(property.GetValue(_viewModel), value))
            {
                return;
            }

            _isSynchronizing = true;
            try
            {
                property.SetValue(_viewModel, value);
            }
            finally
            {
                _isSynchronizing = false;
            }
        }

        private void CopyViewModelToView(DependencyProperty viewProperty, string viewModelPropertyName)
        {
            var property = _viewModel?.GetType().GetProperty(viewModelPropertyName, BindingFlags.Public | BindingFlags.Instance);
            if (_isSynchronizing || property is null || !property.CanRead)
            {
                return;
            }

            var value = property.GetValue(_viewModel);
            if (Equals(GetValue(viewProperty), value))
            {
                return;
            }

            _isSynchronizing = true;
            try
            {
                SetCurrentValue(viewProperty, value);
            }
            finally
            {
                _isSynchronizing = false;
            }
        }

        private static List<(DependencyProperty, string, ViewToViewModelMappingType)> DetermineMappings(Type viewType)
        {
            var mappings = new List<(DependencyProperty, string, ViewToViewModelMappingType)>();
            foreach (var property in viewType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var attribute = property.GetCustomAttribute<ViewToViewModelAttribute>(true);
                if (attribute is null)
                {
                    continue;
                }

                var field = viewType.GetField(property.Name + "Property", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy);
                if (field?.GetValue(null) is DependencyProperty dependencyProperty)
                {
                    var viewModelPropertyName = string.IsNullOrEmpty(attribute.ViewModelPropertyName) ? property.Name : attribute.ViewModelPropertyName;
                    mappings.Add((dependencyProperty, viewModelPropertyName, attribute.MappingType));
                }
            }

            return mappings;
        }

        private static Type ResolveViewModelType(Type viewType)
        {
            var fullName = viewType.FullName ?? viewType.Name;
            var baseName = fullName.Replace(".Views.", ".ViewModels.").Replace(".Controls.", ".ViewModels.");
            foreach (var suffix in new[] { "View", "Control", "Window" })
            {
                if (baseName.EndsWith(suffix, StringComparison.Ordinal))
                {
                    baseName = baseName.Substring(0, baseName.Length - suffix.Length);
                    break;
                }
            }

            var type = viewType.Assembly.GetType(baseName + "ViewModel", false);
            return type is not null && typeof(IViewModel).IsAssignableFrom(type) && !type.IsAbstract ? type : null;
        }
    }
}
