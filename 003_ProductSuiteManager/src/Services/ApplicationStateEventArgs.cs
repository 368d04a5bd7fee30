/*
 * Event data carrying the application state before and after a change, both fixed at construction.
 */
using System;

namespace ProductSuiteManager.Services
{
    public class ApplicationStateEventArgs : EventArgs
    {
        public ApplicationStateEventArgs(ApplicationState oldState, ApplicationState newState)
        {
            OldState = oldState;
            NewState = newState;
        }

        public ApplicationState OldState { get; }
        public ApplicationState NewState { get; }
    }
}
