// Stand-in for Catel's ViewModelCommandManager (Catel.MVVM), written for this project; holds only the members the project calls.
// Finds the commands a view model exposes as properties and lets them re-evaluate whether they can run.
using System.Linq;
using System.Reflection;
using System.Windows.Input;

namespace Catel.MVVM
{
    internal class ViewModelCommandManager : IViewModelCommandManager
    {
        private readonly object _viewModel;

        public ViewModelCommandManager(object viewModel)
        {
            _viewModel = viewModel;
        }

        public void InvalidateCommands(bool force = false)
        {
            var commands = _viewModel.GetType()
                .GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(x => typeof(ICommand).IsAssignableFrom(x.PropertyType) && x.GetIndexParameters().Length == 0 && x.CanRead)
                .Select(x => x.GetValue(_viewModel))
                .OfType<ICatelCommand>();

            foreach (var command in commands)
            {
                command.RaiseCanExecuteChanged();
            }
        }
    }
}
