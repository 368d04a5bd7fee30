/*
 * Watches volume change events through WMI and passes arrivals and removals, with their drive
 * name, to a subclass. The query drops event types 1 and 4 at the source. Each remaining event's
 * type is parsed and dispatched by OnVolumeChanged, and failures in parsing or in subclass
 * handlers are logged instead of thrown. StartWatching attaches the query and handler and starts
 * the watcher, and StopWatching detaches and stops it.
 */
namespace Brireren
{
    using Catel.Logging;
    using System;
    using System.Management;

    public abstract class SystemVolumeChangeWatcherBase
    {
        #region Constants
        private static readonly ILog Log = LogManager.GetLogger(typeof(SystemVolumeChangeWatcherBase));
        #endregion

        #region Fields
        private readonly ManagementEventWatcher _windowsManagementEventWatcher;
        private readonly WqlEventQuery _eventQuery;
        #endregion

        #region Constructors
        public SystemVolumeChangeWatcherBase()
        {
            _windowsManagementEventWatcher = new ManagementEventWatcher();
            _eventQuery = new WqlEventQuery("SELECT * FROM Win32_VolumeChangeEvent WHERE EventType != 1 AND EventType != 4");
        }
        #endregion

        #region Methods
        protected abstract void OnVolumeArrival(object context, ManagementBaseObject newEvent, string volumeName);

        protected abstract void OnVolumeRemoval(object context, ManagementBaseObject newEvent, string volumeName);

        private void OnEventArrived(object sender, EventArrivedEventArgs e)
        {
            try
            {
                Log.Debug($"Received event '{e.NewEvent?.GetPropertyValue("EventType")}'");

                // Obtain the event type as number
                var eventType = int.Parse(e.NewEvent.GetPropertyValue("EventType").ToString());
                OnVolumeChanged(e.Context, e.NewEvent, eventType);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        public void StartWatching()
        {
            // The query is assigned before subscribing and starting, so the watcher begins with
            // the filtered query.
            _windowsManagementEventWatcher.Query = _eventQuery;
            _windowsManagementEventWatcher.EventArrived += OnEventArrived;
            _windowsManagementEventWatcher.Start();

            Log.Debug($"Watcher '{GetType().FullName}' started watching for volume changes");
        }

        public void StopWatching()
        {
            _windowsManagementEventWatcher.EventArrived -= OnEventArrived;
            _windowsManagementEventWatcher.Stop();

            Log.Debug($"Watcher '{GetType().FullName}' stopped watching for volume changes");
        }
        private void OnVolumeChanged(object context, ManagementBaseObject newEvent, int eventType)
        {
            // Obtain the driveletter as string
            var driveName = newEvent.GetPropertyValue("DriveName").ToString();

            Log.Debug($"Volume {driveName} has changed");

            switch (eventType)
            {
                case 2: // "A device was added"
                    OnVolumeArrival(context, newEvent, driveName);
                    break;

                case 3: // "A device was removed"
                    OnVolumeRemoval(context, newEvent, driveName);
                    break;

                // Any other type that passes the query is only logged.
                default:
                    Log.Debug($"Skip event of type {eventType}");
                    break;
            }
        }
        #endregion
    }
}
