/*
 * Tracks which step of a check, select and apply cycle the app is in, and announces each move to
 * the next step through an event.
 */
namespace ProductSuiteManager.Services
{
    using System;
    using Catel.Logging;

    public class ApplicationStateService : IApplicationStateService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ApplicationStateService));

        public ApplicationStateService()
        {
            State = ApplicationState.CheckForUpdates;
        }

        public ApplicationState State { get; private set; }

        public event EventHandler<ApplicationStateEventArgs> StateChanged;
        
        /// <summary>
        /// Maps the finished step to the next one: CheckForUpdates goes to Select, Select goes to
        /// Apply, and Apply goes back to Select, so after the first check the user loops between
        /// choosing and applying. Any other value falls back to CheckForUpdates. Subscribers
        /// receive both the finished step and the next step.
        /// </summary>
        public void FinishState(ApplicationState finishedState)
        {
            var newState = ApplicationState.CheckForUpdates;

            switch (finishedState)
            {
                case ApplicationState.CheckForUpdates:
                    newState = ApplicationState.Select;
                    break;

                case ApplicationState.Select:
                    newState = ApplicationState.Apply;
                    break;

                case ApplicationState.Apply:
                    newState = ApplicationState.Select;
                    break;
            }

            Log.Debug($"App state '{finishedState}' finished, progressing to '{newState}'");
            State = newState;
            StateChanged?.Invoke(this, new ApplicationStateEventArgs(finishedState, newState));
        }
    }
}
