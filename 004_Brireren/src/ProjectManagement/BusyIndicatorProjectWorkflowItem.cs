/*
 * Shows a busy indicator for the length of each long project step. Every step that starts an
 * operation (activation, loading, saving, refreshing) pushes once. Each way that step can end
 * (canceled, failed or completed) pops once. The indicator clears only when pushes and pops
 * balance, so any new start override needs pop overrides for all of its endings.
 */
namespace Brireren.ProjectManagement
{
    using System;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Data;
    using Catel.Logging;
    using Catel.Services;
    using Orc.ProjectManagement;

    /// <summary>
    /// Project workflow item that will show a busy indicator while opening, closing or saving projects.
    /// </summary>
    public class BusyIndicatorProjectWorkflowItem : ProjectManagerWorkflowItemBase
    {
        #region Fields
        /// <summary>
        /// A counted busy indicator: each Push needs exactly one later Pop.
        /// </summary>
        private readonly IPleaseWaitService _pleaseWaitService;
        #endregion

        #region Constructors
        public BusyIndicatorProjectWorkflowItem(IPleaseWaitService pleaseWaitService)
        {
            Argument.IsNotNull(() => pleaseWaitService);

            _pleaseWaitService = pleaseWaitService;
        }
        #endregion

        #region Methods
        public override Task<bool> ActivationAsync(IProject oldProject, IProject newProject, bool isRefresh)
        {
            // The push happens before the base decides, so even a vetoed activation holds the
            // indicator until one of the pop overrides below runs for it.
            _pleaseWaitService.Push();

            return base.ActivationAsync(oldProject, newProject, isRefresh);
        }

        public override Task ActivationCanceledAsync(IProject project)
        {
            // Cancellation is one of the three endings of an activation, each of which pops the
            // push made in ActivationAsync once.
            _pleaseWaitService.Pop();

            return base.ActivationCanceledAsync(project);
        }

        public override Task ActivationFailedAsync(IProject project, Exception exception, IValidationContext validationContext)
        {
            _pleaseWaitService.Pop();

            return base.ActivationFailedAsync(project, exception, validationContext);
        }

        public override Task ActivatedAsync(IProject oldProject, IProject newProject)
        {
            _pleaseWaitService.Pop();

            return base.ActivatedAsync(oldProject, newProject);
        }

        /// <summary>
        /// Loading gets its own push, separate from the one made for activation.
        /// </summary>
        public override Task<bool> LoadingAsync(string location)
        {
            _pleaseWaitService.Push();

            return base.LoadingAsync(location);
        }

        public override Task LoadingCanceledAsync(string location)
        {
            _pleaseWaitService.Pop();

            return base.LoadingCanceledAsync(location);
        }

        public override Task LoadingFailedAsync(string location, Exception exception, IValidationContext validationContext)
        {
            _pleaseWaitService.Pop();

            return base.LoadingFailedAsync(location, exception, validationContext);
        }

        public override Task LoadedAsync(IProject project)
        {
            // Pops the push made in LoadingAsync.
            _pleaseWaitService.Pop();

            return base.LoadedAsync(project);
        }

        public override Task<bool> SavingAsync(IProject project)
        {
            // Saving follows the same push and pop pairing, with SavingCanceledAsync,
            // SavingFailedAsync and SavedAsync each ending it.
            _pleaseWaitService.Push();

            return base.SavingAsync(project);
        }

        public override Task SavingCanceledAsync(IProject project)
        {
            _pleaseWaitService.Pop();

            return base.SavingCanceledAsync(project);
        }

        public override Task SavingFailedAsync(IProject project, Exception exception, IValidationContext validationContext)
        {
            _pleaseWaitService.Pop();

            return base.SavingFailedAsync(project, exception, validationContext);
        }

        public override Task SavedAsync(IProject project)
        {
            _pleaseWaitService.Pop();

            return base.SavedAsync(project);
        }

        public override Task<bool> RefreshingAsync(IProject project)
        {
            // Refreshing is paired with RefreshingCanceledAsync, RefreshingFailedAsync and
            // RefreshedAsync, each of which pops once.
            _pleaseWaitService.Push();

            return base.RefreshingAsync(project);
        }

        public override Task RefreshingCanceledAsync(IProject project)
        {
            _pleaseWaitService.Pop();

            return base.RefreshingCanceledAsync(project);
        }

        public override Task RefreshingFailedAsync(IProject project, Exception exception, IValidationContext validationContext)
        {
            _pleaseWaitService.Pop();

            return base.RefreshingFailedAsync(project, exception, validationContext);
        }

        public override Task RefreshedAsync(IProject project)
        {
            // Closes the refresh pair; the last of the four start and end groups.
            _pleaseWaitService.Pop();

            return base.RefreshedAsync(project);
        }
        #endregion
    }
}
