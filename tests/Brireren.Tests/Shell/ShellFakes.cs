/*
 * Test doubles that let the ribbon view models run without a window. The dispatcher runs every
 * delegate inline on the caller's thread. The message service records each text and returns a
 * preset answer. The dialog service initializes a view model, hands it to a callback standing in
 * for the user, and then saves it. The scope service holds a scope that a test can switch.
 * ShellServices builds a project manager through the default service locator after registering a
 * reader that accepts any location, so a test can load a project without files on disk.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brireren.Services;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using Orc.ProjectManagement;

namespace Brireren.Tests.Shell
{
    /// <summary>
    /// Test-only UI services for the ribbon panels: the dispatcher runs at once, the message box gives a set answer,
    /// and a dialog is "filled in" by the test's callback.
    /// </summary>
    public class FakeDispatcherService : IDispatcherService
    {
        /// <summary>
        /// Runs the action synchronously whatever onlyInvokeWhenNoAccess says, so code after Invoke
        /// already sees its effects.
        /// </summary>
        public void Invoke(Action action, bool onlyInvokeWhenNoAccess = false) => action();

        public Task InvokeAsync(Action action)
        {
            // The action runs before the task is returned, so any exception it throws reaches the
            // caller directly instead of being stored in the task.
            action();
            return Task.CompletedTask;
        }

        public Task<T> InvokeAsync<T>(Func<T> func) => Task.FromResult(func());

        public Task InvokeTaskAsync(Func<Task> func) => func();

        public Task<T> InvokeTaskAsync<T>(Func<Task<T>> func) => func();

        public void BeginInvoke(Action action, bool onlyBeginInvokeWhenNoAccess = false) => action();
    }

    public class FakeMessageService : IMessageService
    {
        /// <summary>
        /// Returned for every prompt; Yes by default, so confirmation prompts go ahead unless a
        /// test sets another result.
        /// </summary>
        public MessageResult Answer { get; set; } = MessageResult.Yes;

        /// <summary>
        /// Every shown text in call order, including those from the error, warning and information
        /// variants, which forward to ShowAsync.
        /// </summary>
        public List<string> Messages { get; } = new List<string>();

        public Task<MessageResult> ShowAsync(string message, string caption = "", MessageButton button = MessageButton.OK, MessageImage icon = MessageImage.None)
        {
            Messages.Add(message);
            return Task.FromResult(Answer);
        }

        public Task<MessageResult> ShowErrorAsync(string message, string caption = "") => ShowAsync(message, caption);

        public Task<MessageResult> ShowWarningAsync(string message, string caption = "") => ShowAsync(message, caption);

        public Task<MessageResult> ShowInformationAsync(string message, string caption = "") => ShowAsync(message, caption);
    }

    public class FakeUIVisualizerService : IUIVisualizerService
    {
        /// <summary>
        /// Plays the user: fills in the dialog's view model; the dialog is then saved (OK).
        /// </summary>
        public Action<IViewModel> FillIn { get; set; } = _ => { };

        public void Register(Type viewModelType, Type windowType)
        {
        }

        /// <summary>
        /// The view model is initialized before FillIn, so the callback sees loaded values and its
        /// changes are not overwritten by initialization; whatever SaveViewModelAsync returns
        /// becomes the dialog result.
        /// </summary>
        public async Task<bool?> ShowDialogAsync(IViewModel viewModel, EventHandler<UICompletedEventArgs> completedProc = null)
        {
            await viewModel.InitializeViewModelAsync();
            FillIn(viewModel);
            return await viewModel.SaveViewModelAsync();
        }

        public Task<bool?> ShowAsync(IViewModel viewModel, EventHandler<UICompletedEventArgs> completedProc = null) => ShowDialogAsync(viewModel, completedProc);
    }

    public class FakeScopeService : IFilterScopeService, IWorkspaceScopeService, ISnapshotScopeService
    {
        /// <summary>
        /// Shared by all three scope interfaces, so one instance can serve as the filter, workspace
        /// and snapshot scope at once.
        /// </summary>
        private object _scope;

        public FakeScopeService(object scope)
        {
            _scope = scope;
        }

        public event EventHandler<ScopeChangedEventArgs> ScopeChanged;

        public object GetScope() => _scope;

        /// <summary>
        /// Raises ScopeChanged with the previous and the new scope even when both are equal;
        /// subscribers run synchronously inside Change.
        /// </summary>
        public void Change(object scope)
        {
            var oldScope = _scope;
            _scope = scope;
            ScopeChanged?.Invoke(this, new ScopeChangedEventArgs(oldScope, scope));
        }
    }

    public class TestProject : ProjectBase
    {
        public TestProject(string location)
            : base(location)
        {
        }
    }

    public class TestProjectReader : ProjectReaderBase
    {
        /// <summary>
        /// Any location, existing or not, produces a project; nothing is read from disk.
        /// </summary>
        protected override Task<IProject> ReadFromLocationAsync(string location) => Task.FromResult<IProject>(new TestProject(location));
    }

    public static class ShellServices
    {
        /// <summary>
        /// A project manager of its own (the program's services behind it), with a project loaded when a location is given.
        /// </summary>
        public static async Task<IProjectManager> CreateProjectManagerAsync(string location = null)
        {
            // Registers on the process-wide default locator, so this reader registration stays in
            // place for later tests as well.
            var serviceLocator = ServiceLocator.Default;
            serviceLocator.RegisterInstance<IProjectReader>(new TestProjectReader());

            // Created through the type factory so that its constructor dependencies, including the
            // reader above, come from the locator.
            var projectManager = serviceLocator.ResolveType<ITypeFactory>().CreateInstance<ProjectManager>();
            // Without a location the manager is returned with no project loaded.
            if (location is not null)
            {
                await projectManager.LoadAsync(location);
            }

            return projectManager;
        }
    }
}
