/*
 * Queues removal of a version installed through the self-updating installer. Unlike the plain
 * uninstall it needs no elevation, and it adds no downloads because GetDownloads keeps the base
 * empty list.
 */
using Catel;
using Catel.Data;

namespace ProductSuiteManager
{
    public class UninstallUsingSquirrelReleaseChannelAction : ReleaseChannelActionBase
    {
        public UninstallUsingSquirrelReleaseChannelAction()
        {
        }

        public override bool RequiresElevatedPermissions => false;

        public override string Description
        {
            // An unset channel or product leaves the product name empty in the text rather than
            // throwing.
            get { return "Uninstall Squirrel installation of " + ReleaseChannel?.Product?.Name + " " + Version.ToHumanizedSemanticVersion(); }
        }

        public override string Name
        {
            get { return "Uninstall"; }
        }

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
