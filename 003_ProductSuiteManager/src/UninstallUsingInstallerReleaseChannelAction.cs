/*
 * Queues removal of a version installed with the plain installer. It requires elevated permissions
 * and adds no downloads, since GetDownloads keeps the base empty list. Description uses
 * null-conditional access, so an unset channel or product leaves the product name empty.
 */
using Catel.Data;

namespace ProductSuiteManager
{
    public class UninstallUsingInstallerReleaseChannelAction : ReleaseChannelActionBase
    {
        public UninstallUsingInstallerReleaseChannelAction()
        {
        }

        public override bool RequiresElevatedPermissions => true;

        public override string Description
        {
            get { return "Uninstall " + ReleaseChannel?.Product?.Name + " " + Version.ToHumanizedSemanticVersion(); }
        }

        public override string Name
        {
            get { return "Uninstall"; }
        }

        /// <summary>
        /// Description reads both ReleaseChannel and Version, so a change to either notifies it.
        /// </summary>
        protected override void OnPropertyChanged(AdvancedPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.PropertyName.Equals(nameof(ReleaseChannel)))
            {
                RaisePropertyChanged(nameof(Description));
            }

            if (e.PropertyName.Equals(nameof(Version)))
            {
                RaisePropertyChanged(nameof(Description));
            }
        }
    }
}
