/*
 * Keeps an observable list of scheduled release-channel actions in step with the action manager
 * and derives two flags from it. On initialization it attaches to the manager's added, removed and
 * cleared events, copies the actions the manager already holds, and computes the flags. Closing
 * detaches the handlers. Every handler that changes the list then calls Update, so the flags
 * follow the list's content.
 */
namespace ProductSuiteManager.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Collections;
    using Catel.Data;
    using Catel.MVVM;
    using ProductSuiteManager.Managers;

    public class ActionsViewModel : ViewModelBase
    {
        private readonly IActionManager _actionManager;

        public ActionsViewModel(IActionManager actionManager)
        {
            Argument.IsNotNull(() => actionManager);

            _actionManager = actionManager;

            Title = "Scheduled actions";
            // Read once when the view model is built and not refreshed afterwards.
            IsElevated = ElevationHelper.IsRunningElevated;
            // The same collection instance is kept for the view model's lifetime, and the handlers
            // edit it in place rather than replacing it.
            Actions = new ObservableCollection<IReleaseChannelAction>();
        }

        public bool HasActions
        {
            get { return GetValue<bool>(HasActionsProperty); }
            private set { SetValue(HasActionsProperty, value); }
        }
        public static readonly PropertyData HasActionsProperty = RegisterProperty(nameof(HasActions), typeof(bool));

        public bool RequiresElevatedPermissions
        {
            get { return GetValue<bool>(RequiresElevatedPermissionsProperty); }
            private set { SetValue(RequiresElevatedPermissionsProperty, value); }
        }
        public static readonly PropertyData RequiresElevatedPermissionsProperty = RegisterProperty(nameof(RequiresElevatedPermissions), typeof(bool));

        public bool IsElevated
        {
            get { return GetValue<bool>(IsElevatedProperty); }
            private set { SetValue(IsElevatedProperty, value); }
        }
        public static readonly PropertyData IsElevatedProperty = RegisterProperty(nameof(IsElevated), typeof(bool));

        public ObservableCollection<IReleaseChannelAction> Actions
        {
            get { return GetValue<ObservableCollection<IReleaseChannelAction>>(ActionsProperty); }
            private set { SetValue(ActionsProperty, value); }
        }
        public static readonly PropertyData ActionsProperty = RegisterProperty(nameof(Actions), typeof(ObservableCollection<IReleaseChannelAction>));

        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // Attached here and detached in CloseAsync, so the manager stops calling into a closed
            // view model.
            _actionManager.ActionAdded += OnActionManagerActionAdded;
            _actionManager.ActionRemoved += OnActionManagerActionRemoved;
            _actionManager.Cleared += OnActionManagerCleared;

            // Actions the manager already holds are copied as they are, without the CanAddAsync
            // check that later additions go through.
            Actions.ReplaceRange(_actionManager.GetActions());

            Update();
        }

        protected override async Task CloseAsync()
        {
            _actionManager.ActionAdded -= OnActionManagerActionAdded;
            _actionManager.ActionRemoved -= OnActionManagerActionRemoved;
            _actionManager.Cleared -= OnActionManagerCleared;

            await base.CloseAsync();
        }

        private async void OnActionManagerActionAdded(object? sender, ActionEventArgs e)
        {
            var action = e.Action;
            // An action that returns false here is never shown and is taken out of the manager, so it is not applied.
            var canAdd = await action.CanAddAsync();
            if (!canAdd)
            {
                _actionManager.RemoveAction(action);
                return;
            }

            Actions.Add(action);

            Update();
        }

        private void OnActionManagerActionRemoved(object? sender, ActionEventArgs e)
        {
            // If the action was never listed, for instance because CanAddAsync refused it, Remove
            // leaves the list unchanged.
            Actions.Remove(e.Action);

            Update();
        }

        private void OnActionManagerCleared(object? sender, EventArgs e)
        {
            Actions.Clear();

            Update();
        }

        private void Update()
        {
            // Example: with two listed actions, one of which requires elevated permissions, both
            // flags are true. After the manager is cleared, both become false, because Any on an
            // empty list returns false.
            HasActions = Actions.Count > 0;
            RequiresElevatedPermissions = Actions.Any(x => x.RequiresElevatedPermissions);
        }
    }
}
