// Stand-in for Catel's ViewModelFactory (Catel.MVVM), written for this project; holds only the members the project calls.
// Creates view models through the type factory: the data context (the model) as first constructor argument when a
// constructor takes it, the rest by injection.
using System;
using System.Linq;
using Catel.IoC;

namespace Catel.MVVM
{
    public class ViewModelFactory : IViewModelFactory
    {
        private readonly ITypeFactory _typeFactory;

        public ViewModelFactory(ITypeFactory typeFactory)
        {
            Argument.IsNotNull(nameof(typeFactory), typeFactory);

            _typeFactory = typeFactory;
        }

        public IViewModel CreateViewModel(Type viewModelType, object dataContext, object tag = null)
        {
            Argument.IsNotNull(nameof(viewModelType), viewModelType);

            if (dataContext is not null && viewModelType.GetConstructors().Any(x => x.GetParameters().Length > 0 && x.GetParameters()[0].ParameterType.IsInstanceOfType(dataContext)))
            {
                return (IViewModel)_typeFactory.CreateInstanceWithParametersAndAutoCompletion(viewModelType, dataContext);
            }

            return (IViewModel)_typeFactory.CreateInstance(viewModelType);
        }
    }
}
