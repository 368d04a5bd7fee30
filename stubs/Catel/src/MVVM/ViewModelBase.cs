// Stand-in for Catel's ViewModelBase (Catel.MVVM), written for this project; holds only the members the project calls.
// Minimal: the full view model base is written by the Catel MVVM stand-in.
using System.Threading.Tasks;
using Catel.Data;

namespace Catel.MVVM
{
    public abstract class ViewModelBase : ModelBase
    {
        public virtual string Title { get; protected set; }

        protected virtual Task InitializeAsync() => Task.CompletedTask;

        protected virtual Task CloseAsync() => Task.CompletedTask;
    }
}
