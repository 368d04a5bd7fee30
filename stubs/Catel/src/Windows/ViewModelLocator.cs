// Stand-in for Catel's view to view model naming convention (Catel.Windows), written for this project; holds only what
// the stand-in views call. "X.Views.NameView" and "X.Views.NameWindow" find "X.ViewModels.NameViewModel" in the view's assembly.
using System;
using Catel.IoC;
using Catel.MVVM;

namespace Catel.Windows
{
    internal static class ViewModelLocator
    {
        public static Type ResolveViewModel(Type viewType)
        {
            var name = viewType.FullName ?? string.Empty;
            name = name.Replace(".Views.", ".ViewModels.");
            foreach (var suffix in new[] { "View", "Window", "Control" })
            {
                if (name.EndsWith(suffix, StringComparison.Ordinal))
                {
                    name = name.Substring(0, name.Length - suffix.Length);
                    break;
                }
            }

            return viewType.Assembly.GetType(name + "ViewModel");
        }

        /// <summary>
        /// The data context itself when it is a view model, else a new view model of the conventional type built around it.
        /// </summary>
        public static IViewModel GetOrCreate(Type viewType, object dataContext, out bool created)
        {
            created = false;
            if (dataContext is IViewModel viewModel || dataContext is null)
            {
                return dataContext as IViewModel;
            }

            var viewModelType = ResolveViewModel(viewType);
            if (viewModelType is null)
            {
                return null;
            }

            created = true;
            return ServiceLocator.Default.ResolveType<IViewModelFactory>().CreateViewModel(viewModelType, dataContext);
        }
    }
}
