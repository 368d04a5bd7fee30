/*
 * Asks the account license service to ensure a valid license as a recurring task. The first run
 * comes after the constructor interval, then every five minutes.
 */
using System;
using System.Threading.Tasks;
using Catel;
using Catel.Logging;
using Brireren.Services;
using Orc.Scheduling;

namespace Brireren.ScheduledTasks 
{
    public class UpdateLicenseScheduledTask : ScheduledTaskBase
    {
        #region Constructors
        public UpdateLicenseScheduledTask(TimeSpan interval, IAccountLicenseService accountLicenseService)
        {
            Argument.IsNotNull(() => accountLicenseService);
            
            _accountLicenseService = accountLicenseService;

            Name = "Update license"; // Note: not localized since we cannot really localize scheduled tasks (if we want to be able to restore them)
            Start = DateTime.Now.Add(interval);
            Recurring = TimeSpan.FromMinutes(5); // Update license every 5 minutes
        }
        #endregion

        #region Methods
        public async override Task InvokeAsync()
        {
            // Any exception from the license service propagates out of InvokeAsync to whatever
            // runs the task.
            await _accountLicenseService.EnsureValidLicenseAsync();
        }

        public override IScheduledTask Clone()
        {
            // The clone's first run is delayed by the current recurrence, falling back to five
            // minutes when Recurring is null.
            return new UpdateLicenseScheduledTask(Recurring ?? TimeSpan.FromMinutes(5), _accountLicenseService);
        }
        #endregion

        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(UpdateLicenseScheduledTask));

        private readonly IAccountLicenseService _accountLicenseService;
        #endregion
    }
}
