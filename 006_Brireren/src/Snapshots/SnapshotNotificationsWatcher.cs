/*
 * Shows a notification when a snapshot is added to or restored from the snapshot manager.
 */
using Catel;
using Catel.Logging;
using Orc.Notifications;
using Orc.Snapshots;

namespace Brireren.Snapshots
{
    /// <summary>
    /// Subscribes to the snapshot manager once, at construction, and turns each added or restored
    /// snapshot into one user notification; it has no other members, so it does its work only while
    /// that subscription lasts.
    /// </summary>
    public class SnapshotNotificationsWatcher
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(SnapshotNotificationsWatcher));

        private readonly ISnapshotManager _snapshotManager;
        private readonly INotificationService _notificationService;
        #endregion

        #region Constructors
        public SnapshotNotificationsWatcher(ISnapshotManager snapshotManager, INotificationService notificationService)
        {
            Argument.IsNotNull(() => snapshotManager);
            Argument.IsNotNull(() => notificationService);

            _snapshotManager = snapshotManager;
            _notificationService = notificationService;

            // Both handlers are attached here and nothing in this class detaches them, so the
            // manager's events keep this instance reachable.
            _snapshotManager.SnapshotAdded += OnSnapshotManagerSnapshotAdded;
            _snapshotManager.SnapshotRestored += OnSnapshotManagerSnapshotRestored;
        }
        #endregion

        #region Methods
        private void OnSnapshotManagerSnapshotAdded(object? sender, SnapshotEventArgs e)
        {
            // The null-conditional makes a missing snapshot or title show as empty quotes instead
            // of throwing; a snapshot titled Daily gives "Snapshot 'Daily' has been created".
            Log.Debug($"Snapshot '{e.Snapshot?.Title}' created, showing notification");

            _notificationService.ShowNotification("Snapshot created", $"Snapshot '{e.Snapshot?.Title}' has been created");
        }

        private void OnSnapshotManagerSnapshotRestored(object? sender, SnapshotEventArgs e)
        {
            // Logged before the notification call, so the debug line appears even if showing the
            // notification throws.
            Log.Debug($"Snapshot '{e.Snapshot?.Title}' restored, showing notification");

            _notificationService.ShowNotification("Snapshot restored", $"Snapshot '{e.Snapshot?.Title}' has been restored");
        }
        #endregion
    }
}
