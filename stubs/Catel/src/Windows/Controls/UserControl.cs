// Stand-in for Catel's UserControl (Catel.Windows.Controls), written for this project; holds only the members the project calls.
// The data context (a view model, or a model from which the view model of the conventional type is built) gives the
// view model; the control's content gets the view model as its data context. A view model the control built is
// initialized on load and closed on unload. [ViewToViewModel] dependency properties are kept in step with the view model.
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using Catel.MVVM;
using Catel.MVVM.Views;

namespace Catel.Windows.Controls
{
    public class UserControl : System.Windows.Controls.UserControl
    {
        private IViewModel _viewModel;
        private bool _ownsViewModel;

        public UserControl()
        {
            DataContextChanged += (sender, e) => UpdateViewModel();
            Loaded += async (sender, e) =>
            {
                if (_viewModel is null || _viewModel.IsClosed)
                {
                    UpdateViewModel();
                }

                if (_viewModel is not null)
                {
                    await _viewModel.InitializeViewModelAsync();
                }

                OnLoaded(EventArgs.Empty);
            };
            Unloaded += async (sender, e) =>
            {
                OnUnloaded(EventArgs.Empty);

                if (_ownsViewModel && _viewModel is not null)
                {
                    await _viewModel.CloseViewModelAsync(null);
                }
            };
        }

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

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            var mapping = GetMappings().FirstOrDefault(x => x.Property.Name == e.Property.Name);
            if (mapping.Property is not null && mapping.Attribute.MappingType != ViewToViewModelMappingType.ViewModelToView)
            {
                SetViewModelValue(mapping.Attribute, mapping.Property.Name, e.NewValue);
            }
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);

            if (newContent is FrameworkElement content && _viewModel is not null)
            {
                content.DataContext = _viewModel;
            }
        }

        private void UpdateViewModel()
        {
            var viewModel = ViewModelLocator.GetOrCreate(GetType(), DataContext, out var created);
            if (ReferenceEquals(viewModel, _viewModel))
            {
                return;
            }

            if (_viewModel is not null)
            {
                _viewModel.PropertyChanged -= OnViewModelPropertyChanged;
                if (_ownsViewModel)
                {
                    _ = _viewModel.CloseViewModelAsync(null);
                }
            }

            _viewModel = viewModel;
            _ownsViewModel = created;

            if (Content is FrameworkElement content)
            {
                content.DataContext = viewModel;
            }

            if (viewModel is not null)
            {
                foreach (var (property, attribute) in GetMappings().Where(x => x.Attribute.MappingType != ViewToViewModelMappingType.ViewModelToView))
                {
                    SetViewModelValue(attribute, property.Name, property.GetValue(this));
                }

                viewModel.PropertyChanged += OnViewModelPropertyChanged;

                if (IsLoaded)
                {
                    _ = viewModel.InitializeViewModelAsync();
                }
            }

            OnViewModelChanged();
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            foreach (var (property, attribute) in GetMappings())
            {
                if (attribute.MappingType == ViewToViewModelMappingType.ViewToViewModel || !e.HasPropertyChanged(ViewModelPropertyName(attribute, property.Name)))
                {
                    continue;
                }

                var viewModelProperty = sender.GetType().GetProperty(ViewModelPropertyName(attribute, property.Name));
                var dependencyProperty = GetType().GetField(property.Name + "Property", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy)?.GetValue(null) as DependencyProperty;
                if (viewModelProperty is not null && dependencyProperty is not null)
                {
                    var value = viewModelProperty.GetValue(sender);
                    Dispatcher.BeginInvoke(new Action(() => SetCurrentValue(dependencyProperty, value)));
                }
            }
        }

        private void SetViewModelValue(ViewToViewModelAttribute attribute, string viewPropertyName, object value)
        {
            var viewModelProperty = _viewModel?.GetType().GetProperty(ViewModelPropertyName(attribute, viewPropertyName));
            if (viewModelProperty is not null && viewModelProperty.CanWrite && !Equals(viewModelProperty.GetValue(_viewModel), value))
            {
                viewModelProperty.SetValue(_viewModel, value);
            }
        }

        private static string ViewModelPropertyName(ViewToViewModelAttribute attribute, string viewPropertyName)
            => string.IsNullOrEmpty(attribute.ViewModelPropertyName) ? viewPropertyName : attribute.ViewModelPropertyName;

        private (PropertyInfo Property, ViewToViewModelAttribute Attribute)[] GetMappings()
            => GetType().GetProperties()
                .Select(x => (x, x.GetCustomAttribute<ViewToViewModelAttribute>()))
                .Where(x => x.Item2 is not null)
                .ToArray();
    }
}
