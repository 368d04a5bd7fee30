// Stand-in for Catel's task helpers (Catel.Threading), written for this project; holds only the
// members the project calls.
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Catel.Threading
{
    public static class TaskHelper
    {
        public static readonly Task Completed = Task.CompletedTask;

        public static Task Run(Action action, bool configureAwait = false) => Task.Run(action);

        public static Task<T> Run<T>(Func<T> func, bool configureAwait = false) => Task.Run(func);

        public static Task Run(Func<Task> func, bool configureAwait = false) => Task.Run(func);

        public static Task<T> Run<T>(Func<Task<T>> func, bool configureAwait = false) => Task.Run(func);

        public static Task RunAndWaitAsync(params Action[] actions) => Task.WhenAll(actions.Select(Task.Run));
    }

    public static class TaskHelper<T>
    {
        public static readonly Task<T> Default = Task.FromResult(default(T));

        public static readonly Task<T> DefaultValue = Default;

        public static Task<T> FromResult(T value) => Task.FromResult(value);
    }
}
