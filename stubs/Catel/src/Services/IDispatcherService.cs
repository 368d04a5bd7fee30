// Stand-in for Catel's IDispatcherService (Catel.Services), written for this project; holds only the members the project calls.
using System;
using System.Threading.Tasks;

namespace Catel.Services
{
    public interface IDispatcherService
    {
        void Invoke(Action action, bool onlyInvokeWhenNoAccess = false);

        Task InvokeAsync(Action action);

        Task<T> InvokeAsync<T>(Func<T> func);

        Task InvokeTaskAsync(Func<Task> func);

        Task<T> InvokeTaskAsync<T>(Func<Task<T>> func);

        void BeginInvoke(Action action, bool onlyBeginInvokeWhenNoAccess = false);
    }
}
