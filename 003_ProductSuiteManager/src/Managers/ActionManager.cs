/*
 * Keeps a list of release channel actions behind a lock and raises added, removed and cleared
 * events. It refuses a second action whose Id matches an existing one, ignoring case. Each change
 * to the list happens under the lock, and the events fire only after the lock is released, so
 * handlers may call back into the manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Catel;
using Catel.Logging;

namespace ProductSuiteManager.Managers
{
    public class ActionManager : IActionManager
    {
        #region Constants
        private static readonly ILog Log = LogManager.GetLogger(typeof(ActionManager));
        #endregion

        #region Fields
        private readonly List<IReleaseChannelAction> _actions = new List<IReleaseChannelAction>();
        #endregion

        #region Events
        public event EventHandler<ActionEventArgs> ActionAdded;
        public event EventHandler<ActionEventArgs> ActionRemoved;

        public event EventHandler<EventArgs> Cleared;
        #endregion

        #region Methods
        public IReleaseChannelAction[] GetActions()
        {
            lock (_actions)
            {
                // Returns a copy, so callers can enumerate it while other threads add or remove
                // actions.
                return _actions.ToArray();
            }
        }

        public bool AddAction(IReleaseChannelAction action)
        {
            Argument.IsNotNull(() => action);

            Log.Debug($"Adding action '{action}'");

            lock (_actions)
            {
                // Duplicates are found by Id ignoring case, not by reference, so two distinct
                // objects with the same Id can't both be added.
                if (_actions.Any(x => x.Id.EqualsIgnoreCase(action.Id)))
                {
                    Log.Warning($"Action '{action}' is already added, can't add duplicate actions");
                    return false;
                }

                _actions.Add(action);
            }

            ActionAdded?.Invoke(this, new ActionEventArgs(action));

            Log.Info($"Added action '{action}'");

            return true;
        }

        public bool RemoveAction(IReleaseChannelAction action)
        {
            Argument.IsNotNull(() => action);

            Log.Debug($"Removing action '{action}'");

            lock (_actions)
            {
                // Removal uses the action's default equality rather than the Id comparison
                // AddAction uses; an action not in the list returns false and raises no event.
                if (!_actions.Remove(action))
                {
                    Log.Warning($"Action '{action}' is in the action list, can't remove action");
                    return false;
                }
            }

            ActionRemoved?.Invoke(this, new ActionEventArgs(action));

            Log.Info($"Removed action '{action}'");

            return true;
        }

        public void Clear()
        {
            Log.Debug($"Clearing all actions");

            lock (_actions)
            {
                _actions.Clear();
            }

            // Cleared fires even when the list was already empty.
            Cleared?.Invoke(this, EventArgs.Empty);

            Log.Info($"Cleared all actions");
        }
        #endregion
    }
}
