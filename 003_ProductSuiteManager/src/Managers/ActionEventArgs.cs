/*
 * Event data carrying the release channel action that was added to or removed from the action
 * manager; a null action is rejected.
 */
using System;
using Catel;

namespace ProductSuiteManager.Managers
{
    public class ActionEventArgs : EventArgs
    {
        #region Constructors
        public ActionEventArgs(IReleaseChannelAction action)
        {
            Argument.IsNotNull(() => action);

            Action = action;
        }
        #endregion

        #region Properties
        public IReleaseChannelAction Action { get; private set; }
        #endregion
    }
}
