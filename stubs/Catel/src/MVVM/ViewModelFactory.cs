// Stand-in for Catel's ViewModelFactory (Catel.MVVM), written for this project; holds only the members the project calls.
// The data context, when given, is the first constructor argument; the rest come from the service locator.
using System;
using System.Runtime.CompilerServices;
using Catel.IoC;

namespace Catel.MVVM
{
    public class ViewModelFactory : IViewModelFactory
    {
        private readonly ITypeFactory _typeFactory;

        public ViewModelFactory(ITypeFactory typeFactory)
        {
            Argument.IsNotNull(() => typeFactory);

            _typeFactory = typeFactory;
        }

        public IViewModel CreateViewModel(Type viewModelType, object dataContext, object tag = null)
        {
            Argument.IsNotNull(() => viewModelType);

            var viewModel = dataContext is null
                ? _typeFactory.CreateInstance(viewModelType)
                : _typeFactory.CreateInstanceWithParametersAndAutoCompletion(viewModelType, dataContext);

            return (IViewModel)viewModel;
        }

        [ModuleInitializer]
        internal static void Register()
        {
            ServiceLocator.Default.RegisterTypeIfNotYetRegistered<IViewModelFactory, ViewModelFactory>();
        }
    }
}
