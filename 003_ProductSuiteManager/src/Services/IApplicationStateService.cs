/*
 * Exposes the current application phase and announces changes through StateChanged. Callers report
 * a finished phase with FinishState.
 */
namespace ProductSuiteManager.Services
{
    using System;

    public interface IApplicationStateService
    {
        ApplicationState State { get; }

        event EventHandler<ApplicationStateEventArgs> StateChanged;

        void FinishState(ApplicationState finishedState);
    }
}
