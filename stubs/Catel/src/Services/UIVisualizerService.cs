// Stand-in for Catel's UIVisualizerService (Catel.Services), written for this project; holds only the members the project calls.
// Finds the window for a view model (registered, or by name: ...ViewModels.XViewModel -> ...Views.XWindow / XView),
// builds it with the view model where its constructor takes one, sets the view model as data context and shows it. The view model is initialized before showing; when it closes the
// window closes with its result, and closing the window cancels and closes a view model that is still open.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Catel.IoC;
using Catel.Logging;
using Catel.MVVM;

namespace Catel.Services
{
    public class UIVisualizerService : IUIVisualizerService
    {
        private static readonly ILog Log = LogManager.GetCurrentClassLogger();

        private readonly Dictionary<Type, Type> _registrations = new Dictionary<Type, Type>();
        private readonly IDispatcherService _dispatcherService;
        private readonly ITypeFactory _typeFactory;

        public UIVisualizerService(IDispatcherService dispatcherService, ITypeFactory typeFactory)
        {
            Argument.IsNotNull(nameof(dispatcherService), dispatcherService);
            Argument.IsNotNull(nameof(typeFactory), typeFactory);

            _dispatcherService = dispatcherService;
            _typeFactory = typeFactory;
        }

        public void Register(Type viewModelType, Type windowType)
        {
            Argument.IsNotNull(nameof(viewModelType), viewModelType);
            Argument.IsNotNull(nameof(windowType), windowType);

            lock (_registrations)
            {
                _registrations[viewModelType] = windowType;
            }
        }

        public Task<bool?> ShowDialogAsync(IViewModel viewModel, EventHandler<UICompletedEventArgs> completedProc = null)
            => ShowInternalAsync(viewModel, completedProc, true);

        public Task<bool?> ShowAsync(IViewModel viewModel, EventHandler<UICompletedEventArgs> completedProc = null)
            => ShowInternalAsync(viewModel, completedProc, false);

        private Task<bool?> ShowInternalAsync(IViewModel viewModel, EventHandler<UICompletedEventArgs> completedProc, bool isModal)
        {
            Argument.IsNotNull(nameof(viewModel), viewModel);

            var viewType = ResolveViewType(viewModel.GetType());
            if (viewType is null)
            {
                throw Log.ErrorAndCreateException<InvalidOperationException>("No window found for view model '{0}'", viewModel.GetType().FullName);
            }

            return _dispatcherService.InvokeTaskAsync(async () =>
            {
                await viewModel.InitializeViewModelAsync();

                var window = CreateWindow(viewType, viewModel);
                var completion = new TaskCompletionSource<bool?>();
                bool? viewModelResult = null;

                viewModel.Closed += (sender, e) =>
                {
                    viewModelResult = e.Result;
                    if (window.IsVisible)
                    {
                        if (isModal && e.Result.HasValue)
                        {
                            window.DialogResult = e.Result;
                        }
                        else
                        {
                            window.Close();
                        }
                    }
                };

                window.Closed += async (sender, e) =>
                {
                    if (!viewModel.IsClosed)
                    {
                        await viewModel.CancelViewModelAsync();
                        await viewModel.CloseViewModelAsync(false);
                    }

                    var result = viewModelResult ?? (isModal ? window.DialogResult : null);
                    completedProc?.Invoke(this, new UICompletedEventArgs(viewModel, result));
                    completion.TrySetResult(result);
                };

                if (isModal)
                {
                    window.ShowDialog();
                }
                else
                {
                    window.Show();
                }

                return await completion.Task;
            });
        }

        private Window CreateWindow(Type viewType, IViewModel viewModel)
        {
            // A view built for this view model (a constructor taking it) gets the caller's one, not a new one from the container.
            var view = viewType.GetConstructors().Any(x => x.GetParameters().FirstOrDefault()?.ParameterType.IsInstanceOfType(viewModel) == true)
                ? _typeFactory.CreateInstanceWithParametersAndAutoCompletion(viewType, viewModel)
                : _typeFactory.CreateInstance(viewType);
            var window = view as Window ?? new Window
            {
                Content = view,
                Title = viewModel.Title ?? string.Empty,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };

            window.DataContext = viewModel;

            var owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive) ?? Application.Current?.MainWindow;
            if (owner is not null && !ReferenceEquals(owner, window) && owner.IsVisible)
            {
                window.Owner = owner;
            }

            return window;
        }

        private Type ResolveViewType(Type viewModelType)
        {
            lock (_registrations)
            {
                for (var type = viewModelType; type is not null; type = type.BaseType)
                {
                    if (_registrations.TryGetValue(type, out var registered))
                    {
                        return registered;
                    }
                }
            }

            var fullName = viewModelType.FullName ?? viewModelType.Name;
            var baseName = fullName.Replace(".ViewModels.", ".Views.");
            if (baseName.EndsWith("ViewModel", StringComparison.Ordinal))
            {
                baseName = baseName.Substring(0, baseName.Length - "ViewModel".Length);
            }

            var candidates = new[] { baseName + "Window", baseName + "View", baseName };
            var assemblies = new[] { viewModelType.Assembly }.Concat(AppDomain.CurrentDomain.GetAssemblies().Where(x => x != viewModelType.Assembly));
            foreach (var assembly in assemblies)
            {
                foreach (var candidate in candidates)
                {
                    var type = assembly.GetType(candidate, false);
                    if (type is not null && typeof(FrameworkElement).IsAssignableFrom(type) && !type.IsAbstract)
                    {
                        return type;
                    }
                }
            }

            return null;
        }
    }
}
