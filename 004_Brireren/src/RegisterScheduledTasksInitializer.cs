/*
 * Creates the update-check and license-update scheduled tasks and adds both to the scheduling
 * service, using dependencies supplied by the type factory.
 */
using System;
using Catel;
using Catel.IoC;
using Catel.Logging;
using Brireren.ScheduledTasks;
using Orc.Scheduling;

namespace Brireren
{
    public class RegisterScheduledTasksInitializer : IInitializeAfterShowingShell
    {
        #region Fields
        private readonly ITypeFactory _typeFactory;
        private readonly ISchedulingService _schedulingService;
        #endregion

        #region Constructors
        public RegisterScheduledTasksInitializer(ITypeFactory typeFactory, ISchedulingService schedulingService)
        {
            Argument.IsNotNull(() => typeFactory);
            Argument.IsNotNull(() => schedulingService);

            _typeFactory = typeFactory;
            _schedulingService = schedulingService;
        }
        #endregion

        #region Methods
        public void Initialize()
        {
            // The 30-second TimeSpan is passed as a constructor argument, and the type factory
            // fills in the task's other constructor dependencies. The update check is added before
            // the license update.
            var checkForUpdatesScheduledTask = _typeFactory.CreateInstanceWithParametersAndAutoCompletion<CheckForUpdatesScheduledTask>(TimeSpan.FromSeconds(30));
            _schedulingService.AddScheduledTask(checkForUpdatesScheduledTask);

            var updateLicenseScheduledTask = _typeFactory.CreateInstanceWithParametersAndAutoCompletion<UpdateLicenseScheduledTask>(TimeSpan.FromSeconds(30));
            _schedulingService.AddScheduledTask(updateLicenseScheduledTask);
        }
        #endregion
    }
}
